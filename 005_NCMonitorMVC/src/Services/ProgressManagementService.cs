/*
 * Computes production progress for one machine: which work plan covers a time, that plan's
 * effective run window, the running time so far and the cycle time needed to reach its target. The
 * two public progress methods call GetProgressInfo2, which calls GetWorkPlanInfo. GetWorkPlanInfo
 * looks up a stored plan through GetWorkPlan or builds one in memory through CreateWorkPlan. It
 * then caches the plan, its type, its run window, its cycle time and its total running time in
 * fields. GetPlanRunningTime and GetPlanCycleTime read that cached state, so they reflect
 * whichever plan GetWorkPlanInfo selected last. Working-time calendars, rounding and date limits
 * all come from the ProductionTimeService created for the same machine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using NCMonitorMVC.Models;
using NCMonitorMVC.ViewModels;

using System.Web.Http;

namespace NCMonitorMVC.Services
{
    public class ProgressManagementService
    {
        /// <summary>
        /// Database context given MachineId in the constructor; every plan query in this class
        /// reads its workplans.
        /// </summary>
        private mworkingDBContext MworkDb;
        private int MachineId;
        private ProductionTimeService ProductTimeSv;


        //現在の編集計画データ
        private workplan CWorkPlan;          //現在の作業計画
        private int CWorkPlanType;           //作業計画の種類 1:計画あり 0:設定計画
        private TimeSpan CPlanCycleTime;     //現在の計画のサイクルタイム
        private TimeSpan CPlanRunningTime;   //現在の計画の設置時間
        /// <summary>
        /// The run window starts at the plan start, moved past any setup time and then rounded, and
        /// ends at the rounded plan end; GetPlanRunningTime clips every range to it.
        /// </summary>
        private DateTimeOffset CPlanRunStart;     //現在の計画の設置開始時間
        private DateTimeOffset CPlanRunEnd;       //現在の計画の設置終了時間

        protected const int CPlanZero = 0;      //現在の計画作成なし
        protected const int CPlanWork = 1;      //現在の計画作成あり

        /// <summary>
        /// Replaced in the constructor by the WorkPlanPreset page setting when that value is not
        /// negative; CreateWorkPlan looks at neighbouring stored plans only when this is 1.
        /// </summary>
        private int WpPreset = 1;               //計画作成目標数設定値 1:計画が開始進捗した時のデータを追加 2:次から作成する計画データを追加



        public ProgressManagementService(int Id)
        {
            MachineId = Id;
            MworkDb = new mworkingDBContext();
            MworkDb.SetMachineId(Id);

            ProductTimeSv = new ProductionTimeService(MachineId);

            ReadPageSettingData();
        }

        //ページ設定データの取得
        protected void ReadPageSettingData()
        {
            PageSettingService psv = new PageSettingService();
            int sv = psv.GetItemSetting("WorkPlanPreset", 0);
            if( sv >= 0 )
            {
                WpPreset = sv;
            }
        }

        //出勤情報
        public int GetWorkTime(out worktime WorkInfo)
        {
            return ProductTimeSv.GetWorkTime(out WorkInfo);
        }

        //稼働休み日制限候補リスト
        public int GetHolidays(DateTimeOffset Start, DateTimeOffset End, out List<DateTimeOffset> Holidays)
        {
            return ProductTimeSv.GetHolidays(Start, End, out Holidays);
        }

        //設定出勤時間に基づいた実際の稼働時間の集計
        public TimeSpan GetRunningTime(DateTimeOffset Start, DateTimeOffset End, bool Holiday = false)
        {
            // With Holiday set, the service's start/end limits are first moved to this range,
            // replacing those set by GetWorkPlanInfo. The status return is ignored, so the result
            // is whatever the service wrote to rtime.
            if( Holiday )
            {
                ProductTimeSv.SetStartEndDate(Start, End);
            }
            TimeSpan rtime;
            ProductTimeSv.GetRunningTime(Start, End, out rtime, 1);
            return rtime;
        }

        //再測定計画用進捗情報取得
        public ProgressInfo2 GetProgressInfoRec(int Preset, DateTimeOffset StartTime, TimeSpan Span)
        {
            TimeSpan ulutime;
            ulutime = new TimeSpan();
            // End of the measured span, passed through the service's DST conversion before it is
            // used as the current time.
            DateTimeOffset CurrentTime = ProductTimeSv.ConvertDSTDateTime(StartTime + Span);
            ProgressInfo2 Info = GetProgressInfo2(Preset, StartTime, CurrentTime, true, 0);
            // Unit run time covers StartTime to the converted end, clipped to the selected plan's
            // run window; the current unit run time is left at zero here.
            Info.UnitRunTime = GetPlanRunningTime(StartTime, CurrentTime);
            Info.CurUnitRunTime = ulutime;
            return Info;
        }

        //監視ページ用進捗情報取得
        public ProgressInfo2 GetProgressInfoMonitor(int Preset, DateTimeOffset CurrentTime)
        {
            ProgressInfo2 rInfo = new ProgressInfo2();
            workplan CWPlan = new workplan();
            CWPlan.C_target = 0;
            rInfo.WorkPlan = CWPlan;

            DateTimeOffset TStartTime, TEndTime;

            // Finds the work day that contains CurrentTime; on failure the result keeps the empty
            // plan with target 0 and zero times.
            if (ProductTimeSv.GetWorkDateTime(CurrentTime, out TStartTime, out TEndTime) < 0)
            {
                return rInfo;
            }
            // Start and current time are both CurrentTime, so the lookup wants a plan covering
            // this instant. CreatePlan 1 lets CreateWorkPlan fall back to a stored plan that ran
            // earlier in the day.
            rInfo = GetProgressInfo2(Preset, CurrentTime, CurrentTime, true, 1);

            TimeSpan Ltime = new TimeSpan();
            // Unit run time is the whole work day clipped to the plan's run window, while the
            // current value stops at CurrentTime. Example: day 8:00–17:00, run window 9:00–12:00,
            // now 10:30 gives the working time the service counts in 9:00–12:00 and in 9:00–10:30.
            Ltime = GetPlanRunningTime(TStartTime, TEndTime);
            rInfo.UnitRunTime = Ltime;
            Ltime = GetPlanRunningTime(TStartTime, CurrentTime);
            rInfo.CurUnitRunTime = Ltime;

            return rInfo;
        }

        //進捗集計表示のための情報作成
        protected ProgressInfo2 GetProgressInfo2(int Preset, DateTimeOffset StartTime, DateTimeOffset CurrentTime, bool UpDatePlan, int CreatePlan)
        {

            // Returned on lookup failure, so the caller still gets a non-null WorkPlan with target
            // 0.
            ProgressInfo2 rInfo = new ProgressInfo2();
            workplan CWPlan = new workplan();
            CWPlan.C_target = 0;
            rInfo.WorkPlan = CWPlan;

            bool UpdataP = true;
            // The cached plan is reused only when updating is off and the plan overlaps
            // StartTime..CurrentTime. Both callers in this class pass true, so the plan is looked
            // up again on every call.
            if (UpDatePlan == false && CWorkPlan != null && CurrentTime > CWorkPlan.C_periods && StartTime < CWorkPlan.C_periode)
            {
                //計画を更新しない場合
                UpdataP = false;
            }

            if (UpdataP)
            {
                if (GetWorkPlanInfo(StartTime, CurrentTime, Preset, CreatePlan) < 0)
                {
                    return rInfo;
                }
            }
            //現在有効な計画
            rInfo.WorkPlan = CWorkPlan;
            // These copy the fields GetWorkPlanInfo has just set; when the plan is reused they
            // keep the values from the earlier call.
            rInfo.CycleTime = CPlanCycleTime;
            rInfo.TotalRunTime = CPlanRunningTime;
            rInfo.PlanType = CWorkPlanType;


            // Running time from the plan start to CurrentTime is clipped to the run window, so
            // setup time at the start is not counted.
            TimeSpan Ltime = new TimeSpan();
            //現在の稼働時間
            Ltime = GetPlanRunningTime(rInfo.WorkPlan.C_periods, CurrentTime);
            rInfo.CurTotalRunTime = Ltime;

            return rInfo;
        }


        //現在の作業計画取得
        //指定した時間内に作業計画がなかった場合はCreatePlanにしたがって作業計画を作成する
        protected int GetWorkPlanInfo(DateTimeOffset Start, DateTimeOffset End, int Preset, int CreatePlan)
        {
            int rt = CPlanWork;


            //現在の稼働時間に含まれる作業計画のリストからもっとも時間を含むレコードを取得する。
            workplan WPlan = new workplan();
            // The type starts as 1 and drops to 0 only when CreateWorkPlan returns 1, which means
            // a plan built from the preset. A return of 2 means a stored earlier plan was adopted,
            // so the type stays 1.
            CWorkPlanType = CPlanWork;
            int gp = GetWorkPlan(Start, End, out WPlan);
            // -2 is a query error and ends here; -1 (no plan found) falls through to
            // CreateWorkPlan.
            if (gp < -1)
            {
                //エラー
                return gp;
            }
            if ( gp != CPlanWork)
            {
                //現在時刻が含まれる作業計画がなかった
                //指定した時間で作業計画を作成する
                rt = CreateWorkPlan(Start, End, Preset, CreatePlan, out WPlan);
                if( rt < 0)
                {
                    //エラー
                    return rt;
                }
                if( rt == CPlanWork)
                {
                    //保存設定による計画設定
                    CWorkPlanType = CPlanZero;
                }
            }
            // The plan and its window are cached before any later step can fail. An early error
            // return therefore still leaves CWorkPlan and the run window set, with cycle time and
            // running time at zero.
            CWorkPlan = WPlan;
            CPlanRunStart = WPlan.C_periods;
            CPlanRunEnd = WPlan.C_periode;
            CPlanCycleTime = new TimeSpan(0);
            CPlanRunningTime = new TimeSpan(0);

            //稼働時間制限セット
            ProductTimeSv.SetStartEndDate(WPlan.C_periods, WPlan.C_periode);

            // Setup time is laid out on the service's calendar from the plan start. Its end
            // becomes the monitoring start, so setup does not count as production time.
            if (WPlan.C_PlanSetuptime != null)
            {
                TimeSpan SSpan = (TimeSpan)WPlan.C_PlanSetuptime;
                if (SSpan.Ticks > 0)
                {
                    //段取り時間がある
                    DateTimeOffset sTime, eTime;
                    rt = ProductTimeSv.GetStartEndDateTime(WPlan.C_periods, SSpan, out sTime, out eTime);
                    if( rt < 0)
                    {
                        return rt;
                    }
                    CPlanRunStart = eTime;          //監視開始時刻
                }
            }
            // If setup runs past the plan end, the window collapses to zero length at the end and
            // success is returned with both times at zero.
            if( CPlanRunStart > CPlanRunEnd)
            {
                //状態がおかしい
                CPlanRunStart = CPlanRunEnd;
                return CPlanWork;
            }

            // Both ends of the window are adjusted in place by the service's rounding.
            rt = ProductTimeSv.RoundOperationTime(ref CPlanRunStart, ref CPlanRunEnd);
            if(rt < 0)
            {
                return rt;
            }



            // A zero-length window after rounding leaves cycle time and running time at zero.
            if (CPlanRunStart != CPlanRunEnd)
            {
                //監視開始時刻と終了時刻が同一にならない場合
                TimeSpan CTime = new TimeSpan(0);
                TimeSpan RTime = new TimeSpan(0);

                rt = GetPlanCycleTime(out CTime, out RTime);
                if( rt < 0 )
                {
                    return rt;
                }
                CPlanCycleTime = CTime;
                CPlanRunningTime = RTime;
            }
            return CPlanWork;
        }

        //指定した時間を目的の数を生産するための時間にした計画を取得する
        //Start,EndにはProductTimeSv.GetWorkDateTimeで取得した時間を入れる
        protected int GetWorkPlan(DateTimeOffset Start, DateTimeOffset End, out workplan WorkPlan, bool First = true)
        {
            WorkPlan = new workplan();
            bool ResPlan = false;

            try
            {
                // Candidates are all plans overlapping Start..End, earliest start first. With
                // First false they are reordered so the plan ending latest comes first. Returns 1
                // when one is picked, -1 when none is picked and -2 if the query throws.
                List<workplan> Ilist = (from m in MworkDb.workplans
                                        where End > m.C_periods && Start < m.C_periode
                                        orderby m.C_periods
                                        select m).ToList();

                if(First == false)
                {
                    Ilist.Sort((a, b) => b.C_periode.CompareTo(a.C_periode));
                }

                int cnt = Ilist.Count();
                if (cnt > 0)
                {
                    ResPlan = true;
                    WorkPlan = Ilist.First();

                    TimeSpan SPAN = new TimeSpan(0, 0, 10);
                    // A first plan ending less than 10 seconds after Start is treated as a
                    // leftover and skipped. The second candidate is then used only if it starts
                    // more than 10 seconds before End. Example: Start 8:00:00 and first plan
                    // ending 8:00:05 (5 s) is skipped; a second plan starting 8:00:05 with End
                    // 17:00 is used.
                    if ((WorkPlan.C_periode - Start).Ticks < SPAN.Ticks)
                    {
                        //始業時間付近の微小時間なら次の計画を探す
                        ResPlan = false;
                        // If no candidate qualifies, WorkPlan is null when -1 is returned.
                        WorkPlan = null;
                        if (cnt > 1)
                        {
                            workplan WPlan = Ilist.ElementAt(1);
                            if ((End - WPlan.C_periods).Ticks > SPAN.Ticks)
                            {
                                WorkPlan = WPlan;
                                ResPlan = true;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                //データ取得エラー
                return -2;
            }

            if (ResPlan == false)
            {
                //計画なし
                return -1;
            }
            return CPlanWork;
        }

        //計画がなかった場合に作成する計画
        protected int CreateWorkPlan(DateTimeOffset Start, DateTimeOffset End, int Preset, int CreatePlan, out workplan WorkPlan)
        {
            //正常終了
            WorkPlan = new workplan();
            // The new plan spans the whole work day containing Start, with the preset as target.
            // It is kept only in memory; nothing here adds it to MworkDb.
            WorkPlan.C_target = Preset;
            int rt = CPlanWork;
            DateTimeOffset TStartTime;
            DateTimeOffset TEndTime;
            ProductTimeSv.GetWorkDateTime(Start, out TStartTime, out TEndTime);
            WorkPlan.C_periods = TStartTime;
            WorkPlan.C_periode = TEndTime;

            // Neighbouring plans are consulted only when WpPreset is 1; any other setting keeps
            // the full-day preset plan.
            if (WpPreset == 1)
            {
                workplan WP;
                if (CreatePlan == 0)
                {
                    //既存の計画がなければ新規に作成
                    //既存の計画があれば製数0で作成
                    int gp = GetWorkPlan(TStartTime, TEndTime, out WP);
                    if (gp < -1)
                    {
                        //エラー
                        return gp;
                    }
                    if (gp == CPlanWork)
                    {
                        WorkPlan.C_target = 0;
                        if (TStartTime < WP.C_periods)
                        {
                            WorkPlan.C_periode = WP.C_periods;
                        }
                        else if (WP.C_periode <= TEndTime)
                        {
                            WorkPlan.C_periods = WP.C_periode;
                        }
                    }
                }
                else if (CreatePlan == CPlanWork)
                {
                    //計画開始時間付近計画作成
                    //計画開始時刻よりまえの計画
                    int gp = GetWorkPlan(TStartTime, Start, out WP, false);
                    if (gp < -1)
                    {
                        //エラー
                        return gp;
                    }
                    if (gp == CPlanWork)
                    {
                        WorkPlan = WP;
                        rt = 2;
                    }
                }
            }

            return rt;
        }

        //1台での１OP１個を生産するための時間
        protected int GetPlanCycleTime(out TimeSpan CTime, out TimeSpan RTime)
        {
            CTime = new TimeSpan(0);
            RTime = new TimeSpan(0);

            if (CWorkPlan == null)
            {
                //現在進行中の計画がなかった
                return -1;
            }
            // Without a target there is no cycle time, so success is returned with both outputs at
            // zero.
            if ((int)CWorkPlan.C_target <= 0)
            {
                //目標生産数がない
                return CPlanWork;
            }

            // Running time over the run window (mode 0) is divided evenly by the target. Example:
            // 8 hours of running time and a target of 240 give a cycle time of 2 minutes.
            if (ProductTimeSv.GetRunningTime(CPlanRunStart, CPlanRunEnd, out RTime, 0) < 0)
            {
                //稼働時間取得エラー
                return -1;
            }
            if ((int)CWorkPlan.C_target > 0)
            {
                CTime = new TimeSpan((long)(RTime.Ticks / (long)CWorkPlan.C_target));
            }

            return CPlanWork;
        }


        //現在進行中の計画内の稼働時間集計
        protected TimeSpan GetPlanRunningTime(DateTimeOffset Start, DateTimeOffset End)
        {
            DateTimeOffset NStart = Start;
            DateTimeOffset NEnd = End;
            // Clipping applies only once a plan has been cached; before that, the range is
            // measured as given.
            if (CWorkPlan != null)
            {
                if (NEnd > CPlanRunEnd)
                {
                    NEnd = CPlanRunEnd;
                }
                if (NStart < CPlanRunStart)
                {
                    NStart = CPlanRunStart;
                }
            }
            // The holiday flag is not passed, so the service's start/end limits set for the plan
            // in GetWorkPlanInfo stay in force.
            return GetRunningTime(NStart, NEnd);
        }
    }
}
