/*
 * Holds one period's machining figures: planned, actual, defective and machined counts, running
 * time, elapsed time, and mean and median cycle times. GetRunningRate turns running time over
 * elapsed time into a percentage. MachiningResultBoth pairs a current result with a cumulative one
 * under a single record time. Every field is an int or a TimeSpan, which are value types, so the
 * copy constructor gives a fully separate instance, and changing the copy never touches the
 * source.
 */
using System;
using System.Web;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace NCMonitorMVC.Models
{
    /// <summary>
    /// 加工実績
    /// </summary>
    public class MachiningResult
    {
        /// <summary>
        /// 加工予定数
        /// </summary>
        [DisplayFormat(DataFormatString = "{0:#,0}", ApplyFormatInEditMode = false)]
        public int Plan { get; set; }

        /// <summary>
        /// 加工実数
        /// </summary>
        [DisplayFormat(DataFormatString = "{0:#,0}", ApplyFormatInEditMode = false)]
        public int Actual { get; set; }

        /// <summary>
        /// 不良件数
        /// </summary>
        [DisplayFormat(DataFormatString = "{0:#,0}", ApplyFormatInEditMode = false)]
        public int Defective { get; set; }

        /// <summary>
        /// 加工数
        /// </summary>
        [DisplayFormat(DataFormatString = "{0:#,0}", ApplyFormatInEditMode = false)]
        public int Count { get; set; }

        /// <summary>
        /// 加工時間
        /// </summary>
        public TimeSpan RunningTime { get; set; }

        /// <summary>
        /// 経過時間
        /// </summary>
        public TimeSpan PassedTime { get; set; }

        /// <summary>
        /// サイクルタイム
        /// </summary>
        public TimeSpan CycleTimeAvg { get; set; }

        /// <summary>
        /// 中央値
        /// </summary>
        public TimeSpan CycleTimeMed { get; set; }

        /// <summary>
        /// 稼働率を取得する。
        /// </summary>
        /// <returns>稼働率</returns>
        public double GetRunningRate()
        {
            double ret = 0.0;

            // A zero elapsed time would divide by zero, so the rate stays 0.0 in that case. A
            // negative elapsed time also stays 0.0.
            if(this.PassedTime.Ticks>0)
            {
                // Ticks are divided as doubles with no rounding and no cap at 100. For example, 45
                // min of running over 60 min elapsed gives 75.0, and a running time longer than
                // the elapsed time gives more than 100.
                ret = (double)this.RunningTime.Ticks / (double)this.PassedTime.Ticks * 100.0;
            }

            return ret;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MachiningResult()
        {
            // Count and Defective are not set here, but they keep the int default of 0, so every
            // field starts at zero.
            this.Plan = 0;
            this.Actual = 0;
            this.RunningTime = new TimeSpan(0);
            this.PassedTime = new TimeSpan(0);
            this.CycleTimeAvg = new TimeSpan(0);
            this.CycleTimeMed = new TimeSpan(0);
        }

        /// <summary>
        /// コピーコンストラクタ
        /// </summary>
        /// <param name="s"></param>
        public MachiningResult(MachiningResult s)
        {
            this.Plan = s.Plan;
            this.Actual = s.Actual;
            this.Count = s.Count;
            this.Defective = s.Defective;

            this.RunningTime = s.RunningTime;
            this.PassedTime = s.PassedTime;
            this.CycleTimeAvg = s.CycleTimeAvg;
            this.CycleTimeMed = s.CycleTimeMed;
        }
    }

    /// <summary>
    /// 加工実績（現在と累積分をセットにしたもの）
    /// </summary>
    public class MachiningResultBoth
    {
        /// <summary>
        /// レコードタイム
        /// </summary>
        public DateTimeOffset RecTime { get; set; }

        /// <summary>
        /// 現在加工分実績
        /// </summary>
        public MachiningResult CurrentRec { get; set; }

        /// <summary>
        /// 累積加工分実績
        /// （比較対象分実績）
        /// </summary>
        public MachiningResult TotalRec { get; set; }

    }//cl MachiningResultBoth
}
