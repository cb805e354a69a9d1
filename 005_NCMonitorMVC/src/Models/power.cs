/*
 * Entity for one row of the power table, keyed by C_id, holding eco-mode signals and power
 * thresholds mapped to underscore-prefixed columns. The key is not database-generated, so every
 * insert must supply C_id, and a duplicate id is rejected by the database's primary key. Signals
 * are stored as Int16 and thresholds as Int32, so readers get numbers rather than bools.
 * mstatusDBContext exposes this table through its power set with no per-machine remapping, so
 * every machine's context sees the same rows.
 */
using System;
using System.Web;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NCMonitorMVC.Models
{
    /// <summary>
    /// 消費電力情報
    /// </summary>
    [Table("public.power")]
    public class power
    {
        /// <summary>
        /// 指図ID
        /// </summary>
        [Key]
        [Column("_id")]
        [DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)]
        public int C_id { get; set; }

        /// <summary>
        /// パラメータ設定有効信号
        /// </summary>
        [Column("_stseco")]
        public Int16 C_stseco { get; set; }

        /// <summary>
        /// This is an Int16 like the neighbouring signal columns C_stseco and C_ecomode, and it
        /// starts at zero on a new instance.
        /// </summary>
        [Column("_seteco")]
        public Int16 C_seteco { get; set; }

        /// <summary>
        /// エコモード有効信号
        /// </summary>
        [Column("_ecomode")]
        public Int16 C_ecomode { get; set; }

        /// <summary>
        /// 電力サイクル閾値
        /// </summary>
        [Column("_pwrcycle")]
        public Int32 C_pwrcycle { get; set; }

        /// <summary>
        /// 電力低下(モータ駆動なし)サイクル閾値
        /// </summary>
        [Column("_pwrcyclemtr")]
        public Int32 C_pwrcyclemtr { get; set; }

        /// <summary>
        /// 電力変化率サイクル閾値
        /// </summary>
        [Column("_pwrcycleprp")]
        public Int32 C_pwrcycleprp { get; set; }

        /// <summary>
        /// 積算電力量閾値
        /// </summary>
        [Column("_pwrinteg")]
        public Int32 C_pwrinteg { get; set; }

        /// <summary>
        /// 電力低下(モータ駆動なし)閾値
        /// </summary>
        [Column("_pwrmtr")]
        public Int32 C_pwrmtr { get; set; }

        /// <summary>
        /// 電力スタンバイ閾値
        /// </summary>
        [Column("_pwrsp")]
        public Int32 C_pwrsp { get; set; }

        /// <summary>
        /// 電力保持(物体持ち)閾値
        /// </summary>
        [Column("_pwrsv")]
        public Int32 C_pwrsv { get; set; }

        /// <summary>
        /// サイクル中の電力変化率の許容差
        /// </summary>
        [Column("_pwrprp")]
        public Int32 C_pwrprp { get; set; }
    }
}
