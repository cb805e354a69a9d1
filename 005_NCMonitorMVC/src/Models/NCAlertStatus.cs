using System;
using System.Web;

namespace NCMonitorMVC.Models
{
    /// <summary>
    /// NCからのアラーム情報
    /// </summary>
    public class NCAlertStatus
    {
        /// <summary>
        /// 識別子
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 識別子の名称
        /// </summary>
        public string Kind { get; set; }

        /// <summary>
        /// アラームメッセージ
        /// </summary>
        public string Msg { get; set; }

        /// <summary>
        /// 記録日
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// 全体率
        /// </summary>
        public double C_percent { get; set; }

        /// <summary>
        /// 期間
        /// </summary>
        public TimeSpan Period { get; set; }

        /// <summary>
        /// 期間（文字列）
        ///  
        /// DBからとってくる時にはキャストしてとる
        /// </summary>
        public string P_string { get; set; }

        /// <summary>
        /// 期間率
        /// </summary>
        public double P_percent { get; set; }

    }//cl NCAlertStatus
}
