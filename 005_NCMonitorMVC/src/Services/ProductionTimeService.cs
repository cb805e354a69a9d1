/*
 * Converts between wall-clock time and a machine's working time, using the shift hours and holiday
 * table registered for that machine. The constructor loads the shift; a start equal to the end
 * means one 24-hour working day beginning at that time. SetStartEndDate or GetHolidays loads
 * holidays into AllHolidays and HolidayInfoList, which the rounding, running-time and end-time
 * methods then read. Each holiday covers one working day, from its date's shift start to the same
 * wall-clock time on the next day. Local daylight-saving rules adjust shift boundaries that fall
 * in skipped hours and the fixed lengths subtracted for holidays and off-shift hours.
 */
using NCMonitorMVC.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NCMonitorMVC.Services
{
    public class ProductionTimeService
    {
        private msettingDBContext MsettingDb;
        private mholidayDBContext HolidayDb;

        private worktime WorkTime;
        private string HolidayTableName;

        private List<HolidayInfo> HolidayInfoList;
        private List<holiday> AllHolidays;

        /// <summary>
        /// -1 marks a machine whose settings could not be loaded; GetWorkTimeInfo also refuses ids
        /// of 0 or below.
        /// </summary>
        private int MachineId = -1;

        private TimeZoneInfo TimezL;
        private bool EnableDST;
        /// <summary>
        /// Transition instants of the year last computed by CalDSTAdjustmentDate. The default
        /// values, in year 1, force the first computation.
        /// </summary>
        private DateTime DSTStart;
        private DateTime DSTEnd;


        public ProductionTimeService(int Id)
        {
            MachineId = Id;
            // When the machine id is not positive or its registermcn row cannot be read, WorkTime
            // stays null. Methods that check it then return -1 or pass times through unchanged.
            if (GetWorkTimeInfo() < 0)
                MachineId = -1;

            TimezL = TimeZoneInfo.Local;
            EnableDST = TimezL.SupportsDaylightSavingTime;
            DSTStart = new DateTime();
            DSTEnd = new DateTime();
        }

        public int SetStartEndDate(DateTimeOffset StartDateTime, DateTimeOffset EndDateTime)
        {
            return CreateHolidayList(StartDateTime, EndDateTime);
        }

        /// <summary>
        /// Succeeds only when a registermcn row was found, since HolidayTableName is set there. It
        /// hands back the same worktime instance the service uses.
        /// </summary>
        public int GetWorkTime(out worktime WorkInfo)
        {
            WorkInfo = null;

            if (WorkTime != null && HolidayTableName != null)
            {
                WorkInfo = WorkTime;
                return 1;
            }

            return -1;
        }

        /// <summary>
        /// Type 0 returns the most recent shift start at or before the time. Type 1 returns the
        /// start of the shift the time is in, or of the next one. With a shift of 08:00–17:00, at
        /// 05:00 on the 10th Type 0 gives the 9th 08:00 and Type 1 gives the 10th 08:00. At 18:00,
        /// Type 0 gives the 10th 08:00 and Type 1 gives the 11th 08:00.
        /// </summary>
        public int GetWorkStartDateTime(DateTimeOffset DateTime, out DateTimeOffset Start, int Type)
        {
            if (WorkTime == null)
            {
                Start = DateTime.Date;
                return -1;
            }

            // Adding a TimeSpan to the calendar date gives a DateTime. That DateTime converts to
            // DateTimeOffset with the local offset for its wall-clock reading, not with the
            // input's offset.
            Start = DateTime.Date + WorkTime.C_starttime;
            // Start equal to end is the 24-hour mode: the working day begins at the last start at
            // or before the time, whatever Type is.
            if (WorkTime.C_starttime == WorkTime.C_endtime)
            {
                if (DateTime.TimeOfDay < WorkTime.C_starttime)
                    Start = Start.AddDays(-1);

            }
            else
            {
                if (DateTime.TimeOfDay < WorkTime.C_starttime && Type == 0)
                {
                    Start = Start.AddDays(-1);
                }
                if (DateTime.TimeOfDay >= WorkTime.C_endtime && Type == 1)
                {
                    Start = Start.AddDays(1);
                }
            }

            // A shift start inside a skipped spring-forward hour is moved to a valid local time.
            Start = ChangeDSTDateTime(Start);

            return 1;
        }

        /// <summary>
        /// Mirrors GetWorkStartDateTime for the end of the working period. In 24-hour mode with
        /// 08:00, a time of 10:00 on the 10th gives the 11th 08:00, and 05:00 gives the 10th 08:00.
        /// In split mode, Type 0 at a time before the start gives the previous day's end, and Type
        /// 1 at a time after the end gives the next day's end. Exactly at the end, Type 1 still
        /// returns today's end.
        /// </summary>
        public int GetWorkEndDateTime(DateTimeOffset DateTime, out DateTimeOffset End, int Type)
        {
            if (WorkTime == null)
            {
                End = DateTime.Date.AddDays(1);
                return -1;
            }

            DateTimeOffset TmpEnd = DateTime.Date + WorkTime.C_endtime;

            if (WorkTime.C_starttime == WorkTime.C_endtime)
            {
                if (DateTime.TimeOfDay >= WorkTime.C_starttime)
                    TmpEnd = TmpEnd.AddDays(1);

            }
            else /* WorkアドミンでStart/Endが異なる場合 */
            {
                if (DateTime.TimeOfDay < WorkTime.C_starttime && Type == 0)
                {
                    TmpEnd = TmpEnd.AddDays(-1);
                }
                if (DateTime.TimeOfDay > WorkTime.C_endtime && Type == 1)
                {
                    TmpEnd = TmpEnd.AddDays(1);
                }
            }

            End = ChangeDSTDateTime(TmpEnd);


            return 1;
        }

        /// <summary>
        /// Both calls use Type 0, so the pair brackets the working period that began most recently.
        /// Without a shift, the input's calendar day is returned with -1.
        /// </summary>
        public int GetWorkDateTime(DateTimeOffset DateTime, out DateTimeOffset Start, out DateTimeOffset End)
        {
            int ret = GetWorkStartDateTime(DateTime, out Start, Type: 0);
            int re2 = GetWorkEndDateTime(DateTime, out End, Type: 0);
            if (ret == -1 || re2 == -1)
            {
                Start = DateTime.Date;
                End = Start.AddDays(1);
                return -1;
            }

            return 1;
        }

        /// <summary>
        /// Loads holidays for [Start, End] only to read their start times. It then puts back the
        /// lists that existed before, so the caller's working lists are not replaced; when no lists
        /// existed, the new ones are kept. Always returns 1, even when loading fails and the result
        /// is empty.
        /// </summary>
        public int GetHolidays(DateTimeOffset Start, DateTimeOffset End, out List<DateTimeOffset> Holidays)
        {
            Holidays = new List<DateTimeOffset>();

            List<HolidayInfo> TmpHolidayInfoList = null;
            List<holiday> TmpAllHolidays = AllHolidays;


            if (HolidayInfoList != null)
                TmpHolidayInfoList = HolidayInfoList;

            if (CreateHolidayList(Start, End) == 1)
            {
                foreach (HolidayInfo t in HolidayInfoList)
                {
                    Holidays.Add(t.StartDayTime);
                }
            }

            if (TmpHolidayInfoList != null)
            {
                HolidayInfoList = TmpHolidayInfoList;
                AllHolidays = TmpAllHolidays;
            }


            return 1;
        }



        /// <summary>
        /// Finds when PassTime of working time, counted from Start, runs out. Start is moved into
        /// working hours and past any holidays at it, then GetOperationEndDateTime walks forward
        /// shift by shift. Holidays come from the loaded lists, so a prior SetStartEndDate or
        /// GetHolidays call decides which are skipped; without one, none are.
        /// </summary>
        public int GetStartEndDateTime(DateTimeOffset Start, TimeSpan PassTime, out DateTimeOffset StartDateTime, out DateTimeOffset EndDateTime)
        {
            StartDateTime = Start;

            StartDateTime = GetOperationStartTime(Start);/* WorkアドミンのStartとEndが異なる場合、Startを翌日に設定　*/

            #region HolidayListからStartDateTime以降の休日をHolidayListに取得
            List<holiday> TmpHolidays = new List<holiday>();
            if (HolidayInfoList != null && AllHolidays != null)
            {
                // An end of MaxValue takes every loaded holiday from the working day of
                // StartDateTime onward.
                GetHolidayList(StartDateTime, DateTimeOffset.MaxValue, out TmpHolidays);
            }
            #endregion

            if (TmpHolidays.Count() > 0)
                GetHolidayEndDatetime(StartDateTime, out StartDateTime, ref TmpHolidays);

            EndDateTime = GetOperationEndDateTime(StartDateTime, PassTime, ref TmpHolidays);


            return 1;
        }

        /// <summary>
        /// Loading holidays with StartDateTime as both bounds fills AllHolidays with every holiday
        /// from that working day onward, which is what GetStartEndDateTime reads. Running and
        /// non-running time are consumed together as one span.
        /// </summary>
        public int GetProductionEndDateTime(DateTimeOffset StartDateTime, TimeSpan RunningTime, TimeSpan NotRunningTime, out DateTimeOffset EndDateTime)
        {
            SetStartEndDate(StartDateTime, StartDateTime);
            DateTimeOffset Start, End;
            int Ret = GetStartEndDateTime(StartDateTime, RunningTime + NotRunningTime, out Start, out End);
            EndDateTime = End;
            if (Ret < 0)
                return Ret;

            return 1;
        }

        /// <summary>
        /// Shrinks [Start, End] to working time. Start moves forward to a shift start and past
        /// holidays. End moves back to the end of its working period and, in split mode, to before
        /// any holidays at its end. A range lying wholly in non-working time collapses to zero
        /// length at the original End.
        /// </summary>
        public int RoundOperationTime(ref DateTimeOffset Start, ref DateTimeOffset End)
        {
            DateTimeOffset OStart = Start;
            DateTimeOffset OEnd = End;

            Start = GetOperationStartTime(OStart);/* WorkアドミンのStartとEndが異なる場合、Startを翌日に設定　*/
            // Next false uses Type 0. For example, with a shift of 08:00–17:00, an End of 19:00
            // becomes 17:00 the same day, and 06:00 becomes 17:00 the day before.
            End = GetOperationEndTime(OEnd, Next: false); /* WorkアドミンのStartとEndが異なる場合、Endを当日の終わりに修正　*/

            #region HolidayListからStart/End以降の休日をHolidayListに取得
            List<holiday> TmpHolidays = new List<holiday>();
            if (HolidayInfoList != null && AllHolidays != null)
            {
                GetHolidayList(Start, End, out TmpHolidays);
            }
            #endregion

            if (TmpHolidays.Count() > 0)
            {
                /* 休日の場合は休日の終わり時間を開始時間と設定　*/
                GetHolidayEndDatetime(Start, out Start, ref TmpHolidays);
            }

            if (TmpHolidays.Count() > 0)
            {
                /* 休日の場合は休日の始まり時間を完了時間と設定　*/
                DateTimeOffset TmpDatetime;
                // GetHolidayEndDatetime above already removed the holidays it passed from the
                // front, so this backward walk only sees holidays on End's side.
                GetHolidayStartDatetime(End, out TmpDatetime, ref TmpHolidays);

                if (WorkTime != null && WorkTime.C_starttime != WorkTime.C_endtime)
                    End = GetOperationEndTime(TmpDatetime.AddTicks(-1), Next: false); /* WorkアドミンのStartとEndが異なる場合、Endを当日の終わりに修正　*/
            }

            /* StartがEndより後である休日の場合、開始時間=完了時間 */
            if (End <= Start)
            {
                // Restoring the original End, rather than keeping the moved Start, keeps the
                // result inside the caller's range.
                End = OEnd;
                Start = End;
            }


            return 1;
        }
        /// <summary>
        /// Returns the working time between Start and End by subtracting whole holidays and daily
        /// off-shift hours from the elapsed span. AllHolidays must already be loaded by
        /// SetStartEndDate or GetHolidays. Round 1 first clips the range with RoundOperationTime.
        /// </summary>
        public int GetRunningTime(DateTimeOffset Start, DateTimeOffset End, out TimeSpan RunTime, int Round = 0)
        {
            RunTime = new TimeSpan(0);
            DateTimeOffset st = Start;
            DateTimeOffset ed = End;

            /* ceiling 四捨五入 */
            if (Round == 1)
            {
                if (RoundOperationTime(ref st, ref ed) < 0)
                    return -1;
            }

            /* floor 切り捨て */
            if (Round == 2)
            {
                return -1;
            }

            if (st >= ed)
                return 1;

            // DateTimeOffset subtraction measures real elapsed time, so a daylight-saving change
            // inside the range shows up here and is corrected below.
            TimeSpan span = ed - st;
            RunTime = span;

            // Within one calendar date, no holiday or off-shift gap is subtracted.
            if (ed.Date == st.Date)
                return 1;

            if (AllHolidays == null || WorkTime == null)
                return -1;

            // Holidays are counted by date in [st.Date, ed.Date), and each removes a full 24
            // hours.
            var q = AllHolidays.Where(m => m.C_holiday >= st.Date && m.C_holiday < ed.Date);

            int holidays = q.Count();

            RunTime = span - new TimeSpan(holidays, 0, 0, 0);

            if (WorkTime.C_starttime != WorkTime.C_endtime)
            {
                // Each date boundary crossed that is not a holiday adds one off-shift gap. For a
                // shift of 08:00–17:00, 15:00 on the 10th to 10:00 on the 12th spans 43 hours;
                // removing two gaps of 15 hours leaves 13 hours.
                int days = (ed.Date - st.Date).Days;
                days -= holidays;

                if (days > 0)
                {
                    TimeSpan NotWork;
                    TimeSpan Work;
                    GetWorkingHours(out Work, out NotWork);
                    TimeSpan NotWorkSpan = new TimeSpan(days * NotWork.Ticks);
                    RunTime = RunTime - NotWorkSpan;
                }
            }

            /* DSTを補正*/
            var DSTDiff = GetDSTDifferenceTime(st, ed, q.ToList());
            RunTime = RunTime - DSTDiff;


            if (RunTime.Ticks < 0)
            {
                RunTime = new TimeSpan(0);
            }

            return 1;
        }

        /// <summary>
        /// Keeps the wall-clock reading of Time but replaces its offset with the local one for that
        /// reading. A reading inside a skipped hour is converted to a valid local time.
        /// </summary>
        public DateTimeOffset ChangeDSTDateTime(DateTimeOffset Time)
        {
            if (!EnableDST)
                return Time;

            DateTimeOffset t = Time.Date + Time.TimeOfDay;
            if (TimezL.IsInvalidTime(t.DateTime))
            {
                t = TimeZoneInfo.ConvertTime(t, TimezL);
            }

            return t;
        }
        /// <summary>
        /// Adds Span and, when the result is not an ambiguous local time, keeps its wall-clock
        /// reading with the local offset. Adding one day across a clock change therefore lands on
        /// the same clock time, and that day lasts 23 or 25 hours. When only the converted instant
        /// is ambiguous, that converted instant is used; an ambiguous sum is returned unchanged.
        /// </summary>
        public DateTimeOffset GetDSTDateTime(DateTimeOffset Time, TimeSpan Span)
        {
            DateTimeOffset ret = Time + Span;

            if (EnableDST && !TimezL.IsAmbiguousTime(ret.DateTime))
            {
                DateTimeOffset ConvTime = TimeZoneInfo.ConvertTime(ret, TimezL);

                if (!TimezL.IsAmbiguousTime(ConvTime.DateTime))
                {
                    ret = ChangeDSTDateTime(ret);
                }
                else
                {
                    ret = ConvTime;
                }
            }

            return ret;
        }

        /// <summary>
        /// Unlike ChangeDSTDateTime, this keeps the instant and changes the wall-clock reading to
        /// match the local offset.
        /// </summary>
        public DateTimeOffset ConvertDSTDateTime(DateTimeOffset Time)
        {
            if (!EnableDST)
                return Time;

            return TimeZoneInfo.ConvertTime(Time, TimezL);
        }

        /// <summary>
        /// Work is the shift length, or 24 hours in 24-hour mode; Notwork is the rest of the day.
        /// For example, 08:00–17:00 gives 9 and 15 hours.
        /// </summary>
        protected void GetWorkingHours(out TimeSpan Work, out TimeSpan Notwork)
        {
            Work = new TimeSpan(24, 0, 0);
            if (WorkTime != null && WorkTime.C_starttime != WorkTime.C_endtime)
            {
                Work = WorkTime.C_endtime - WorkTime.C_starttime;
            }
            Notwork = new TimeSpan(24, 0, 0) - Work;
        }
        /// <summary>
        /// In split mode, a time outside [start, end) moves to the next shift start via Type 1.
        /// Inside the shift, or in 24-hour mode, the time is returned unchanged.
        /// </summary>
        protected DateTimeOffset GetOperationStartTime(DateTimeOffset DateTime)
        {
            DateTimeOffset NextDate = DateTime;
            if (WorkTime != null && WorkTime.C_starttime != WorkTime.C_endtime)
            {
                if (DateTime.TimeOfDay < WorkTime.C_starttime || WorkTime.C_endtime <= DateTime.TimeOfDay)
                {
                    /* WorkアドミンのStartとEndが異なる場合、Startを当日の始まりに修正　*/
                    GetWorkStartDateTime(DateTime, out NextDate, 1);
                }
            }

            return NextDate;
        }

        /// <summary>
        /// Times outside the shift are moved, with the end itself counted as inside. With Next
        /// false they move to the end of the last working period. With Next true they move to the
        /// next shift start plus the time already past that end, counted as working time with no
        /// holiday skipping.
        /// </summary>
        protected DateTimeOffset GetOperationEndTime(DateTimeOffset DateTime, bool Next = false)
        {
            DateTimeOffset OperationEndTime = DateTime;
            if (WorkTime != null && WorkTime.C_starttime != WorkTime.C_endtime)
            {
                if (DateTime.TimeOfDay < WorkTime.C_starttime || WorkTime.C_endtime < DateTime.TimeOfDay)
                {
                    if (!Next)
                    {
                        /* WorkアドミンのStartとEndが異なる場合、Endを当日の終わりに修正　*/
                        GetWorkEndDateTime(DateTime, out OperationEndTime, 0);
                    }
                    else
                    {

                        /* 次の開始時刻に　*/
                        DateTimeOffset CurrEnd;
                        GetWorkEndDateTime(DateTime, out CurrEnd, 0);
                        DateTimeOffset NextStart;
                        GetWorkStartDateTime(DateTime, out NextStart, 1);

                        TimeSpan NotRun = DateTime - CurrEnd;

                        List<holiday> TmpHolidays = new List<holiday>();
                        OperationEndTime = GetOperationEndDateTime(NextStart, NotRun, ref TmpHolidays);

                    }
                }

            }

            return OperationEndTime;

        }
        /// <summary>
        /// Consumes PassTime one working period at a time. Each pass starts at a shift start (the
        /// first at StartTime itself), skips holidays at that point, and measures the time to that
        /// period's end; skipped holidays are removed from Hoidays. For a shift of 08:00–17:00,
        /// starting at 15:00 on the 10th with 5 hours, 2 hours remain that day, so 3 hours carry
        /// over and the result is 11:00 on the 11th.
        /// </summary>
        protected DateTimeOffset GetOperationEndDateTime(DateTimeOffset StartTime, TimeSpan PassTime, ref List<holiday> Hoidays)
        {
            DateTimeOffset EndTime;


            TimeSpan NonRunning = PassTime;
            DateTimeOffset NextEndTime;
            DateTimeOffset LoopTime = StartTime;

            EndTime = StartTime;

            while (true)
            {
                /* WorkアドミンのStartとEndが異なる場合、Start時間をスキップするために次の始まりの時間に設定　*/
                if (LoopTime != StartTime)
                {
                    // EndTime is one tick past the last period end, so Type 1 lands on the
                    // following shift start rather than the one just finished.
                    GetWorkStartDateTime(EndTime, out LoopTime, 1);

                }

                /* 休日だった場合は、LoopTimeを休日の終わりに設定　*/
                GetHolidayEndDatetime(LoopTime, out LoopTime, ref Hoidays);

                /* 次の終わりの時間を取得 */
                GetWorkEndDateTime(LoopTime, out NextEndTime, 1);

                TimeSpan RemainTime = NextEndTime - LoopTime;
                // Stops when the remaining work fits in this period. A zero-length period instead
                // exits with the previous EndTime, so the loop cannot spin.
                if (RemainTime >= NonRunning)
                {
                    /* 非稼働時間を終了時間に設定 */
                    EndTime = LoopTime + NonRunning;
                    // The end is re-expressed with the local offset of its instant.
                    EndTime = ConvertDSTDateTime(EndTime);
                    break;
                }
                else if (RemainTime.Ticks == 0)
                {
                    /* 稼働時間を全て消化(休日直後）場合は抜ける*/
                    break;

                }
                else
                {

                    // The tick added to the period end only moves the anchor past it; counting
                    // resumes at the next shift start.
                    NonRunning = NonRunning - RemainTime;
                    EndTime = NextEndTime.AddTicks(1);
                    LoopTime = EndTime;
                }
            }

            return EndTime;
        }

        /// <summary>
        /// Walks the sorted Holidays from the last one backward while the tick before Start passes
        /// IsHoliday, moving Start to each holiday's start and removing it. Adjacent holidays
        /// thereby chain into one block. If none matches, Start is Datetime plus one tick.
        /// </summary>
        protected int GetHolidayStartDatetime(DateTimeOffset Datetime, out DateTimeOffset Start, ref List<holiday> Holidays)
        {
            Start = Datetime.AddTicks(1);
            for (int i = Holidays.Count() - 1; i >= 0; i--)
            {
                HolidayInfo hinfo = CreateHolidayInfo(Holidays.ElementAt(i).C_holiday);
                if (hinfo.IsHoliday(Start.AddTicks(-1)))
                {
                    Start = hinfo.StartDayTime;
                    Holidays.RemoveAt(i);
                }
                else
                    break;
            }

            return 1;
        }
        /// <summary>
        /// Walks Holidays from the front while End passes IsHoliday, moving End to each holiday's
        /// end so that consecutive holidays chain. For example, with holidays on the 10th and 11th
        /// and a shift start of 08:00, 09:00 on the 10th becomes 08:00 on the 12th. The matched
        /// holidays are then removed from the front; if the first holiday does not match, End and
        /// the list are unchanged.
        /// </summary>
        protected int GetHolidayEndDatetime(DateTimeOffset Datetime, out DateTimeOffset End, ref List<holiday> Holidays)
        {
            End = Datetime;

            int cnt = Holidays.Count();
            int cnt2 = 0;
            for (int i = 0; i < cnt; i++)
            {
                HolidayInfo hinfo = CreateHolidayInfo(Holidays.ElementAt(i).C_holiday);
                if (hinfo.IsHoliday(End))
                {
                    cnt2++;
                    End = hinfo.EndDayTime;
                }
                else
                    break;
            }
            for (int i = 0; i < cnt2; i++)
            {
                Holidays.RemoveAt(0);
            }

            return 1;
        }
        /// <summary>
        /// Needs exactly one registermcn row for the machine. Its worktime name picks the worktime
        /// row with the lowest C_sno, and its holiday table name points the holiday context at that
        /// table. Returns 1 even when the worktime or holiday table could not be read.
        /// </summary>
        protected int GetWorkTimeInfo()
        {
            if (MachineId <= 0)
                return -1;

            string wtName = "";
            WorkTime = null;
            HolidayTableName = null;

            MsettingDb = new msettingDBContext();
            try
            {
                var q = MsettingDb.registermcn.Where(m => m.C_id == MachineId);

                if (q.Count() != 1)
                    return -1;

                registermcn r1 = q.First();

                wtName = r1.C_worktname;
                HolidayTableName = r1.C_holidatname;
            }
            catch (Exception)
            {
                return -1;
            }

            if (wtName != "")
            {
                try
                {
                    using (mworkingDBContext workingDb = new mworkingDBContext())
                    {
                        workingDb.SetMachineId(MachineId);

                        var q = workingDb.worktime.Where(m => m.C_worktname == wtName).OrderBy(m => m.C_sno);
                        if (q.Count() > 0)
                            WorkTime = q.First();
                    }

                }
                catch
                {
                }
            }

            // Without a worktime row, a 00:00–00:00 shift makes the machine work 24 hours a day
            // starting at midnight.
            if (WorkTime == null)
            {
                WorkTime = new worktime();
                WorkTime.C_sno = 0;
                WorkTime.C_starttime = new TimeSpan(0, 0, 0);
                WorkTime.C_endtime = new TimeSpan(0, 0, 0);
            }


            // Without a holiday table name, HolidayDb stays null and the holiday lists load empty.
            if (HolidayTableName != null && HolidayTableName != "")
            {
                HolidayDb = new mholidayDBContext();

                try
                {
                    HolidayDb.SetHolidayTableName(HolidayTableName);
                }
                catch (Exception e)
                {
                    var msg = e.InnerException?.Message ?? e.Message;
                }
            }

            return 1;
        }
        /// <summary>
        /// AllHolidays gets every holiday from the working day containing Start onward, with no
        /// upper bound, while HolidayInfoList keeps only those dated up to End. A Start before the
        /// shift start belongs to the previous day's shift; for example, 03:00 on the 10th with a
        /// start of 08:00 begins the search at the 9th.
        /// </summary>
        protected int CreateHolidayList(DateTimeOffset Start, DateTimeOffset End)
        {
            if (WorkTime == null)
                return -1;

            DateTime st = Start.Date;
            if (Start.TimeOfDay < WorkTime.C_starttime)
                st = Start.Date - new TimeSpan(1, 0, 0, 0);

            AllHolidays = new List<holiday>();
            HolidayInfoList = new List<HolidayInfo>();

            if (HolidayDb != null)
            {
                try
                {
                    var q = HolidayDb.holiday.OrderBy(m => m.C_holiday).Where(m => m.C_holiday >= st);
                    AllHolidays = q.ToList();
                }
                catch (Exception)
                {
                    return -1;
                }

                try
                {
                    // The cast gives each holiday date the local offset before it is compared with
                    // End.
                    foreach (holiday h in AllHolidays.OrderBy(m => m.C_holiday).Where(m => ((DateTimeOffset)m.C_holiday) <= End))
                    {
                        HolidayInfo hinfo = CreateHolidayInfo(h.C_holiday);
                        HolidayInfoList.Add(hinfo);
                    }
                }
                catch (Exception e)
                {
                    var msg = e.InnerException.Message;
                }
            }

            return 1;
        }

        /// <summary>
        /// Selects loaded holidays whose working days overlap [Start, End], inclusive at both ends.
        /// A time before the shift start counts toward the previous date.
        /// </summary>
        protected int GetHolidayList(DateTimeOffset Start, DateTimeOffset End, out List<holiday> Holidays)
        {
            DateTime he = End.Date;
            if (End.TimeOfDay < WorkTime.C_starttime)
                he = he.AddDays(-1);

            DateTime hs = Start.Date;
            if (Start.TimeOfDay < WorkTime.C_starttime)
                hs = hs.AddDays(-1);


            var tmpholdays = AllHolidays.OrderBy(m => m.C_holiday).Where(
                m => m.C_holiday <= he && m.C_holiday >= hs);


            Holidays = tmpholdays.ToList();

            return 1;
        }
        /// <summary>
        /// A holiday covers the working day that starts at its date's shift start and ends at the
        /// same wall-clock time on the next day.
        /// </summary>
        protected HolidayInfo CreateHolidayInfo(DateTime Date)
        {
            HolidayInfo i = new HolidayInfo();
            DateTimeOffset Start = Date + WorkTime.C_starttime;
            TimeSpan DiffTime = new TimeSpan(1, 0, 0, 0);

            i.StartDayTime = ChangeDSTDateTime(Start);
            i.EndDayTime = GetDSTDateTime(i.StartDayTime, DiffTime);

            return i;
        }

        /// <summary>
        /// Returns Start's offset minus End's offset when the clock change between them fell on a
        /// holiday or outside shift hours, the spans that RunTime subtracts with fixed lengths;
        /// otherwise it returns zero. For a one-hour spring-forward the result is minus one hour,
        /// and subtracting it adds back the hour the holiday did not really last.
        /// </summary>
        protected TimeSpan GetDSTDifferenceTime(DateTimeOffset Start, DateTimeOffset End, List<holiday> Holidays)
        {
            TimeSpan DiffTime = new TimeSpan(0);
            if (Start.Offset != End.Offset)
            {
                /* Start or EndにDSTがあった場合、補正する */
                TimeSpan ov = Start.Offset - End.Offset;

                int Year = Start.Year;
                // Across a year boundary, End's year is used when End's offset differs from that
                // of 1 January of its year; otherwise Start's year is used.
                if (Start.Year != End.Year)
                {
                    DateTimeOffset jan1 = new DateTime(End.Year, 1, 1);
                    if (jan1.Offset != End.Offset)
                    {
                        Year = End.Year;
                    }
                }

                CalDSTAdjustmentDate(Year);

                DateTime dt = new DateTime(0);
                // The DateTime bounds are compared with the DateTimeOffset values after taking the
                // local offset. Only one transition is checked, the start first.
                if (Start < DSTStart && DSTStart < End)
                    dt = DSTStart;
                else if (Start < DSTEnd && DSTEnd < End)
                    dt = DSTEnd;

                if (dt.Ticks == 0)
                {
                    return DiffTime;
                }

                TimeSpan StartTime = new TimeSpan(0);
                if (WorkTime != null)/* 稼動有りの場合 */
                {
                    StartTime = WorkTime.C_starttime;
                    if (WorkTime.C_starttime != WorkTime.C_endtime)/* WorkアドミンのStartとEndが異なる場合 */
                    {
                        // In split mode, a change outside that date's shift hours fell into a
                        // subtracted off-shift gap.
                        DateTime DateTimeStart = dt.Date + WorkTime.C_starttime;
                        DateTime DateTimeEnd = dt.Date + WorkTime.C_endtime;
                        if (dt < DateTimeStart || DateTimeEnd < dt)
                        {
                            return ov;
                        }
                    }

                }

                DateTime DateTimeNow = dt.Date;
                // A change before the shift start belongs to the previous date's working day, and
                // that day's holiday status decides the result.
                if (dt.TimeOfDay < StartTime)
                    DateTimeNow = DateTimeNow.AddDays(-1);

                holiday hh = Holidays.Find(n => n.C_holiday == DateTimeNow);
                if (hh != null)
                    return ov;

                return DiffTime;


            }

            return DiffTime;

        }
        /// <summary>
        /// Caches the transitions per year and picks the first adjustment rule whose years include
        /// Year. With no such rule, DSTStart and DSTEnd are left as they were.
        /// </summary>
        protected int CalDSTAdjustmentDate(int Year)
        {
            if (DSTStart.Year == Year && DSTEnd.Year == Year)
                return 1;

            var adjustments = TimezL.GetAdjustmentRules();

            TimeZoneInfo.AdjustmentRule a = null;

            foreach (TimeZoneInfo.AdjustmentRule a2 in adjustments)
            {
                if (a2.DateStart.Year <= Year && a2.DateEnd.Year >= Year)
                {
                    a = a2;
                    break;
                }
            }

            if (a == null)
                return 1;



            DSTStart = GetAdjustmentDateTime(a.DaylightTransitionStart, Year);
            DSTEnd = GetAdjustmentDateTime(a.DaylightTransitionEnd, Year);

            return 1;
        }

        /// <summary>
        /// A floating rule is the Nth given weekday of the month. For a month whose 1st is a Friday
        /// and a rule of the second Sunday, add_dow is 2 and add_nth is 7, giving day 10.
        /// </summary>
        protected DateTime GetAdjustmentDateTime(TimeZoneInfo.TransitionTime TransTime, int Year)
        {
            if (TransTime.IsFixedDateRule)
            {
                return new DateTime(Year, TransTime.Month, TransTime.Day, TransTime.TimeOfDay.Hour, TransTime.TimeOfDay.Minute, TransTime.TimeOfDay.Second);
            }

            var cal = System.Globalization.CultureInfo.CurrentCulture.Calendar;
            int add_nth = (TransTime.Week - 1) * 7;
            int m = (int)cal.GetDayOfWeek(new DateTime(Year, TransTime.Month, 1));

            int add_dow = 0;
            if (m <= (int)TransTime.DayOfWeek)
            {
                add_dow = (int)TransTime.DayOfWeek - m;
            }
            else
            {
                add_dow = (int)TransTime.DayOfWeek - m + 7;
            }
            int day = add_nth + add_dow + 1;

            // Week 5 falls back to the last such weekday; for example, a day of 35 in a 30-day
            // month becomes 28.
            if (day > cal.GetDaysInMonth(Year, TransTime.Month))
            {
                day -= 7;
            }

            return new DateTime(Year, TransTime.Month, day, TransTime.TimeOfDay.Hour, TransTime.TimeOfDay.Minute, TransTime.TimeOfDay.Second);
        }


    }

}
