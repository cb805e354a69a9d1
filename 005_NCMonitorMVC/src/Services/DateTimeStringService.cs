/*
 * Turns times and spans into the texts the pages and CSV files show, in the current culture:
 * dates with or without the year, the weekday, times of day, and spans as hours:minutes.
 */
namespace NCMonitorMVC.Services
{
    using System;
    using System.Globalization;
    using System.Text;

    public class DateTimeStringService
    {
        /// <summary>
        /// 日時文字列 (Year: with the year, Week: with the weekday), e.g. 2024/05/01 08:30 or
        /// 05/01(水) 08:30.
        /// </summary>
        public string GetDateTimeString(DateTimeOffset Time, bool Year, bool Week)
        {
            return GetDateTimeString2(Time, true, Year, Week, true, false);
        }

        /// <summary>
        /// 日時文字列 made of the parts asked for: date (with year, with weekday), time (with
        /// seconds).
        /// </summary>
        public string GetDateTimeString2(DateTimeOffset Time, bool Date, bool Year, bool Week, bool TimeOfDay, bool Seconds)
        {
            StringBuilder sb = new StringBuilder();
            if (Date)
            {
                sb.Append(Year ? GetDateString(Time) : Time.ToString("MM/dd", CultureInfo.CurrentCulture));
                if (Week)
                {
                    sb.AppendFormat("({0})", GetWeekString(Time));
                }
            }
            if (TimeOfDay)
            {
                if (sb.Length > 0)
                {
                    sb.Append(' ');
                }
                sb.Append(GetTimeString(Time, Seconds));
            }
            return sb.ToString();
        }

        /// <summary>曜日文字列 (abbreviated, e.g. 水 or Wed)</summary>
        public string GetWeekString(DateTimeOffset Time)
        {
            return Time.ToString("ddd", CultureInfo.CurrentCulture);
        }

        /// <summary>日付文字列 (the culture's short date, e.g. 2024/05/01 or 5/1/2024)</summary>
        public string GetDateString(DateTimeOffset Time)
        {
            return Time.ToString("d", CultureInfo.CurrentCulture);
        }

        /// <summary>時刻文字列 HH:mm or HH:mm:ss</summary>
        public string GetTimeString(DateTimeOffset Time, bool Seconds)
        {
            return Time.ToString(Seconds ? "HH:mm:ss" : "HH:mm", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 時間文字列: hours:minutes, with the days apart (d:hh:mm) or folded into the hours, and
        /// optionally seconds and tenths. A negative span gets a leading minus.
        /// </summary>
        public string GetTimeSpanString(TimeSpan Span, bool Days, bool Seconds, bool Mseconds)
        {
            StringBuilder sb = new StringBuilder();
            if (Span < TimeSpan.Zero)
            {
                sb.Append('-');
                Span = Span.Negate();
            }
            if (Days && Span.Days > 0)
            {
                sb.AppendFormat("{0}:{1:00}:{2:00}", Span.Days, Span.Hours, Span.Minutes);
            }
            else
            {
                sb.AppendFormat("{0}:{1:00}", Span.Days * 24 + Span.Hours, Span.Minutes);
            }
            if (Seconds)
            {
                sb.AppendFormat(":{0:00}", Span.Seconds);
            }
            if (Mseconds)
            {
                sb.AppendFormat(".{0}", Span.Milliseconds / 100);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 短い時間文字列: minutes (with the hours apart when Hours is set, else folded into the
        /// minutes), optionally with seconds, e.g. 2:05 for a cycle of 2 min 5 s.
        /// </summary>
        public string GetShortTimeSpanString(TimeSpan Span, bool Hours, bool Seconds)
        {
            string text = Hours ? string.Format("{0}:{1:00}", (int)Span.TotalHours, Span.Minutes)
                                : string.Format("{0}", (int)Span.TotalMinutes);
            if (Seconds)
            {
                text += string.Format(":{0:00}", Span.Seconds);
            }
            return text;
        }
    }
}
