/*
 * Describes one holiday span by its start and end times. It gives the span's length and tests
 * whether a single time, or an interval, touches the span.
 */
using System;
using System.Web;

namespace NCMonitorMVC.Models
{
    /// <summary>
    /// 休日加算情報
    /// </summary>
    public class HolidayInfo
    {
        /// <summary>
        /// 休日加算開始時刻
        /// </summary>
        public DateTimeOffset StartDayTime { get; set; }

        /// <summary>
        /// 休日加算終了時刻
        /// </summary>
        public DateTimeOffset EndDayTime { get; set; }

        /// <summary>
        /// 休日加算時間を取得する。
        /// </summary>
        /// <returns>休日加算時間</returns>
        public TimeSpan GetHolidaySpan()
        {
            return this.EndDayTime - this.StartDayTime;
        }

        /// <summary>
        /// 指定された時刻が休日加算時間かどうかを判定する。
        /// </summary>
        /// <param name="Datetime">時刻</param>
        /// <returns>時刻が休日加算時間に含まれるかどうか</returns>
        public Boolean IsHoliday(DateTimeOffset Datetime)
        {
            Boolean ret = false;


            // The test is half-open: the start instant counts and the end instant does not. With a
            // span from 08:00 to 17:00, 17:00 itself is outside.
            if(this.StartDayTime <= Datetime && Datetime < this.EndDayTime)
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// 指定された区間が、休日とかかるかを判定する。
        /// </summary>
        /// <param name="Start">区間開始時刻</param>
        /// <param name="End">区間終了時刻</param>
        /// <returns></returns>
        public Boolean IsHoliday(DateTimeOffset Start, DateTimeOffset End)
        {
            Boolean ret = false;


            // True when the interval starts at or before the span's start and ends after the
            // span's end, or when End or Start lies in [StartDayTime, EndDayTime). With a span of
            // 08:00–17:00, 06:00–09:00 is true through End, and 06:00–18:00 is true through the
            // first test.
            if((Start <= this.StartDayTime && this.EndDayTime < End) ||
                (this.StartDayTime <= End && End < this.EndDayTime) ||
                (this.StartDayTime <= Start && Start < this.EndDayTime))
            {
                ret = true;
            }

            return ret;
        }

    }//cl HolidayInfo
}
