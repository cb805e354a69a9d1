/*
 * Turns a cycle time and several running-time spans into target counts, then compares an actual
 * count against those targets as rates and differences. Each target is a running time divided by
 * CycleTime, capped at MaxCount when PlanType is PlanMcPreset1d, and every target is -1 while
 * CycleTime is zero. The rate methods pass these targets, or WorkPlan.C_target, to GetRate, which
 * turns -1 into -1.0. CycleTime, the spans, PlanType and WorkPlan must be set before any result is
 * read.
 */
using System;
using System.Web;

namespace NCMonitorMVC.Models
{
    /// <summary>
    /// 進捗情報
    /// </summary>
    public class ProgressInfo2
    {
        /// <summary>
        /// These are the values for PlanType. Only PlanMcPreset1d turns on the MaxCount cap.
        /// </summary>
        public const Int16 PlanMcPreset1d = 0;
        public const Int16 PlanDB = 1;

        protected const int MaxCount = 999999;

        /// <summary>
        /// 加工計画
        /// </summary>
        public workplan WorkPlan { get; set; }

        /// <summary>
        /// 加工計画形式
        /// </summary>
        public int PlanType { get; set; }

        /// <summary>
        /// サイクルタイム
        /// </summary>
        public TimeSpan CycleTime = new TimeSpan(0);

        /// <summary>
        /// 累積運転時間
        /// </summary>
        public TimeSpan TotalRunTime { get; set; }

        /// <summary>
        /// 現在累積運転時間
        /// </summary>
        public TimeSpan CurTotalRunTime { get; set; }

        /// <summary>
        /// 個別運転時間
        /// </summary>
        public TimeSpan UnitRunTime { get; set; }

        /// <summary>
        /// 現在個別運転時間
        /// </summary>
        public TimeSpan CurUnitRunTime { get; set; }

        /// <summary>
        /// 現在目標加工数
        /// </summary>
        public int CurTotalCount 
        {
            get
            {
                // A zero cycle time would divide by zero, so -1 marks the target as unknown.
                // GetRate and the difference methods treat any negative target as invalid.
                if (this.CycleTime.Ticks == 0)
                {
                    return -1;
                }

                // Only whole cycles count, because long division of ticks truncates. For example,
                // 8 h of running with a 90 s cycle gives 28800 / 90 = 320, and 100 s over a 30 s
                // cycle gives 3.
                int ret =  (int)(this.CurTotalRunTime.Ticks / this.CycleTime.Ticks);

                ret = this.ChangeToMaxCount(ret);

                return ret;
            }
        }
        
        /// <summary>
        /// 目標加工数
        /// </summary>
        public int UnitCount
        {
            get
            {
                if(this.CycleTime.Ticks == 0)
                {
                    return -1;
                }

                int ret = (int)(this.UnitRunTime.Ticks / this.CycleTime.Ticks);

                ret = this.ChangeToMaxCount(ret);

                return ret;
            }
        }
               
        /// <summary>
        /// 現在個別目標加工数
        /// </summary>
        public int CurUnitCount
        {
            get
            {
                if (this.CycleTime.Ticks == 0)
                {
                    return -1;
                }

                int ret = (int)(this.CurUnitRunTime.Ticks / this.CycleTime.Ticks);

                ret = this.ChangeToMaxCount(ret);

                return ret;
            }
        }

        /// <summary>
        /// 加工数を最大値より小さく設定する。
        /// </summary>
        /// <param name="Count">加工数</param>
        /// <returns>加工数</returns>
        protected int ChangeToMaxCount(int Count)
        {
            int ret = Count;

            // The count is cut only when PlanType is 0, so 1,200,000 becomes 999,999. With PlanDB
            // the count passes through unchanged.
            if (this.PlanType == ProgressInfo2.PlanMcPreset1d)
            {
                if (Count > MaxCount)
                {
                    ret = MaxCount;
                }
            }

            return ret;
        }

        /// <summary>
        /// 目標加工達成率（対月間）を取得する。
        /// </summary>
        /// <param name="Count">加工数</param>
        /// <returns></returns>
        public double GetTotalAchievementRate(int Count)
        {
            // WorkPlan must be set, or this throws NullReferenceException.
            return this.GetRate(Count, this.WorkPlan.C_target);
        }

        /// <summary>
        /// 目標加工達成率（対個別）を取得する。
        /// </summary>
        /// <param name="Count">加工数</param>
        /// <returns>達成</returns>
        public double GetUnitAchievementRate(int Count)
        {
            return this.GetRate(Count, this.UnitCount);
        }

        /// <summary>
        /// 進捗率（対月間）を取得する。
        /// </summary>
        /// <param name="Count">加工数</param>
        /// <returns>進捗率</returns>
        public double GetTotalProgressRate(int Count)
        {
            return this.GetRate(Count, this.CurTotalCount);
        }

        /// <summary>
        /// 進捗率（対個別）を取得する。
        /// </summary>
        /// <param name="Count">加工数</param>
        /// <returns>進捗率</returns>
        public double GetUnitProgressRate(int Count)
        {
            return this.GetRate(Count, this.CurUnitCount);
        }

        /// <summary>
        /// 差（対月間）を取得する。
        /// </summary>
        /// <param name="Count">加工数</param>
        /// <returns>差</returns>
        public int GetTotalProgressDiff(int Count)
        {
            // -9999999 is the sentinel for no valid difference. Otherwise a positive result means
            // ahead of target: a Count of 350 against a target of 320 gives 30.
            if(this.CurTotalCount < 0 || Count < 0)
            {
                return -9999999;
            }

            return Count - this.CurTotalCount;
        }

        /// <summary>
        /// 差（対個別）を取得する。
        /// </summary>
        /// <param name="Count">加工数</param>
        /// <returns>差</returns>
        public int GetUnitProgressDiff(int Count)
        {
            // This returns the sentinel when CycleTime is zero (UnitCount is then -1) or when
            // Count is negative. Otherwise it returns Count minus CurUnitCount.
            if (this.UnitCount < 0 || Count < 0)
            {
                return -9999999;
            }

            return Count - this.CurUnitCount;
        }

        /// <summary>
        /// 率を取得する。
        /// </summary>
        /// <param name="Numerator">加工数</param>
        /// <param name="Denominator">目標加工数</param>
        /// <returns>率</returns>
        protected double GetRate(int Numerator, int Denominator)
        {
            // A negative side, such as the -1 from a zero cycle time, yields -1.0, which keeps an
            // invalid rate apart from a real one.
            if (Denominator < 0 || Numerator < 0)
            {
                return -1.0;
            }

            // Zero on either side gives 0.0. Because this runs after the negative check, a zero
            // target never reaches the division.
            if (Denominator == 0 || Numerator == 0)
            {
                return 0.0;
            }

            // The result is a percentage rounded to two places, with halves rounded away from
            // zero. For example, 2 of 3 is 66.666... and returns 66.67, and a count above its
            // target gives over 100.
            return Math.Round((double)Numerator / (double)Denominator * 100.0, 2, MidpointRounding.AwayFromZero);
        }

    }//cl ProgressInfo2
}
