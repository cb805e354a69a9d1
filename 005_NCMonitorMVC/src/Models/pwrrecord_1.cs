/*
 * Maps the public.pwrrecord_1 table for Entity Framework. Each row, keyed by _chgtmsno, holds
 * power figures: eco settings, cycle totals, an integrated value and one value per machine
 * component. The table name is fixed, so this class reads only pwrrecord_1. Its component columns
 * share their names with PowerIncrease.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NCMonitorMVC.Models
{
    //
    // schema : public 
    // table  : pwrrecord_1
    //
    [Table("public.pwrrecord_1")]
    public class pwrrecord_1
    {
        /// <summary>
        /// The caller supplies the key, not the database; the same name C_chgtmsno is used in
        /// NCStatusRecord and NCStatusRecordData.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Column("_chgtmsno")]
        public int C_chgtmsno { get; set; }

        /// <summary>
        /// These three columns are short, unlike the int columns after them, so they hold at most
        /// 32767.
        /// </summary>
        [Column("_stseco")]
        public short C_stseco { get; set; }

        [Column("_seteco")]
        public short C_seteco { get; set; }

        [Column("_ecomode")]
        public short C_ecomode { get; set; }

        [Column("_coeco2")]
        public int C_coeco2 { get; set; }

        /// <summary>
        /// The three cycle columns have no property in PowerIncrease, so a copy into it drops them.
        /// </summary>
        [Column("_pwrcycle")]
        public int C_pwrcycle { get; set; }

        [Column("_pwrcyclemtr")]
        public int C_pwrcyclemtr { get; set; }

        [Column("_pwrcycleprp")]
        public int C_pwrcycleprp { get; set; }

        [Column("_pwrinteg")]
        public int C_pwrinteg { get; set; }

        [Column("_pwrmtr")]
        public int C_pwrmtr { get; set; }

        [Column("_pwrsp")]
        public int C_pwrsp { get; set; }

        [Column("_pwrsv")]
        public int C_pwrsv { get; set; }

        [Column("_pwrprp")]
        public int C_pwrprp { get; set; }

        [Column("_pwrhydmtr")]
        public int C_pwrhydmtr { get; set; }

        [Column("_pwrclpmpmain")]
        public int C_pwrclpmpmain { get; set; }

        [Column("_pwrclpmpsub")]
        public int C_pwrclpmpsub { get; set; }

        [Column("_pwrclpmp07")]
        public int C_pwrclpmp07 { get; set; }

        [Column("_pwrclpmp25")]
        public int C_pwrclpmp25 { get; set; }

        [Column("_pwrclpmp69")]
        public int C_pwrclpmp69 { get; set; }

        [Column("_pwrclpmp69_2")]
        public int C_pwrclpmp69_2 { get; set; }

        [Column("_pwrpmp")]
        public int C_pwrpmp { get; set; }

        [Column("_pwrpmp2")]
        public int C_pwrpmp2 { get; set; }

        [Column("_pwrlbr")]
        public int C_pwrlbr { get; set; }

        [Column("_pwrfan")]
        public int C_pwrfan { get; set; }

        [Column("_pwrpartscnv")]
        public int C_pwrpartscnv { get; set; }

        [Column("_pwrdrsw")]
        public int C_pwrdrsw { get; set; }

        [Column("_pwrspdlclr")]
        public int C_pwrspdlclr { get; set; }

        [Column("_pwrlights")]
        public int C_pwrlights { get; set; }

        [Column("_pwrair")]
        public int C_pwrair { get; set; }

        [Column("_pwrbarfdr")]
        public int C_pwrbarfdr { get; set; }

        [Column("_pwrchipcnv")]
        public int C_pwrchipcnv { get; set; }

        [Column("_pwroilskmr")]
        public int C_pwroilskmr { get; set; }

        [Column("_pwroption1")]
        public int C_pwroption1 { get; set; }

        [Column("_pwroption2")]
        public int C_pwroption2 { get; set; }

        [Column("_pwroption3")]
        public int C_pwroption3 { get; set; }

        [Column("_pwroption4")]
        public int C_pwroption4 { get; set; }

        [Column("_pwroption5")]
        public int C_pwroption5 { get; set; }
    }
}
