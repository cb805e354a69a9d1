/*
 * Groups a list of MachiningRecord entries with a span length and a flag. The constructor makes
 * the list empty rather than null and sets IsStartDatetime to true.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace NCMonitorMVC.Models
{
    /// <summary>
    /// 加工ステータス記録コンテキスト
    /// </summary>
    public class MachiningRecordContext
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MachiningRecordContext()
        {
            this.MachiningRecords = new List<MachiningRecord>();
            // SpanTime is not set here and stays at TimeSpan.Zero until it is assigned.
            this.IsStartDatetime = true;
        }

        /// <summary>
        /// 加工ステータスレコード列
        /// </summary>
        public List<MachiningRecord> MachiningRecords { get; set; }

        /// <summary>
        /// 区切り時間
        /// </summary>
        public TimeSpan SpanTime { get; set; }

        /// <summary>
        /// 始端からの区切りであるか
        /// </summary>
        public Boolean IsStartDatetime { get; set; }
    }
}
