using System;
using System.Web;

namespace NCMonitorMVC.Models
{
    /// <summary>
    /// 進捗情報
    /// </summary>
    public class ProgressInfo
    {
        /// <summary>
        /// 目標加工数（当月のみ）
        /// </summary>
        public int Target { get; set; }

        /// <summary>
        /// PLAN数
        /// </summary>
        public int Plan { get; set; }

        /// <summary>
        /// 差
        /// </summary>
        public int Diff { get; set; }

        /// <summary>
        /// 目標加工達成率（当月のみ）
        /// </summary>
        public double C_AchievementRate { get; set; }

        /// <summary>
        /// 進捗率
        /// </summary>
        public double C_ProgressRate { get; set; }

        /// <summary>
        /// PLAN（タイムスパン）
        /// </summary>
        public int TimeSpanPlan { get; set; }

        /// <summary>
        /// PLAN（運転時間）
        /// </summary>
        public TimeSpan RunningTimePlan { get; set; }

        /// <summary>
        /// 予約項目番号①
        /// </summary>
        public string WkplanReserve1 { get; set; }

        /// <summary>
        /// 予約項目番号②
        /// </summary>
        public string WkplanReserve2 { get; set; }

    }//cl ProgressInfo
}
