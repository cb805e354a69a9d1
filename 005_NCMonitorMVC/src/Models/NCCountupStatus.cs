/*
 * Flat holder for one counter or tool-life entry. It carries group names, a status code, two
 * remaining-time spans, a tool-life comment, a stop time, a cycle time, exchange-stop start and
 * end times, tool numbers and counts, and several Int16 codes and flags. The flags are Int16
 * rather than bool, so tests compare numbers. There is no logic and there are no defaults beyond
 * the language's: zero numbers, zero spans, DateTime.MinValue and null strings.
 */
using System;
using System.Web;

namespace NCMonitorMVC.Models
{
    public class NCCountupStatus
    {
        public int C_sno { get; set; }

        public int C_id { get; set; }

        /// <summary>
        /// グループ名称1
        /// </summary>
        public string C_group { get; set; }

        /// <summary>
        /// グループ名称2
        /// </summary>
        public string C_group2 { get; set; }

        /// <summary>
        /// グループ名称3
        /// </summary>
        public string C_name { get; set; }

        /// <summary>
        /// ステータス
        /// </summary>
        public Int16 C_status { get; set; }

        /// <summary>
        /// カウントアップ/カウントダウン
        /// </summary>
        public TimeSpan remaineCountUp { get; set; }

        /// <summary>
        /// カウントアップ/カウントダウン
        /// </summary>
        public TimeSpan remaineTlCountUp { get; set; }

        /// <summary>
        /// TOOL LIFE TIMERコメント
        /// </summary>
        public string tlComment { get; set; }


        /// <summary>
        /// 停止日時
        /// </summary>
        public DateTime stopDateTime { get; set; }

        /// <summary>
        /// サイクルタイム
        /// </summary>
        public TimeSpan cycleTime { get; set; }

        /// <summary>
        /// Like every time in this class, this is a DateTime, not the DateTimeOffset the entities
        /// use, so it carries no offset.
        /// </summary>
        public DateTime cntChgDtTm { get; set; }


        /// <summary>
        /// TLCNT交換停止
        /// </summary>
        public Int16 ststlcnstp { get; set; }

        /// <summary>
        /// TLCNT交換停止開始時刻
        /// </summary>
        public DateTime tlcnstptms { get; set; }

        /// <summary>
        /// TLCNT交換停止終了時刻
        /// </summary>
        public DateTime tlcnstptme { get; set; }

        /// <summary>
        /// 工具No.
        /// </summary>
        public int tlNo { get; set; }

        /// <summary>
        /// TLC計算値
        /// </summary>
        public int tlCount { get; set; }

        /// <summary>
        /// TLD D計算値
        /// </summary>
        public int tlIdNo { get; set; }

        public Int16 tlIsBack { get; set; }

        /// <summary>
        /// データタイプ
        /// </summary>
        public Int16 tlType { get; set; }

        public Int16 tlPath { get; set; }

        /// <summary>
        /// 時間到達フラグ
        /// </summary>
        public Int16 isTime { get; set; }

        /// <summary>
        /// This is an Int16 like isTime, so it is tested against numbers rather than true or false.
        /// </summary>
        public Int16 isNotice { get; set; }

        public int tlGroup { get; set; }

        public int tlDatNum { get; set; }
    }
}
