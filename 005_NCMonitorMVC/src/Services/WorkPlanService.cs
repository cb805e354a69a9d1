/*
 * Reads, creates, copies, deletes and searches production work plans that are stored per machine,
 * and works out a plan's end time. Every database access opens a new mworkingDBContext and calls
 * SetMachineId before querying, so each machine's plans are reached through their own context.
 * Loaded workplan rows are wrapped in ProductionPlan objects whose wplan2 part holds cycle time,
 * running rate and setup time as non-null values. A plan is edited by calling
 * CalProductionPlanData, which parses the entered dates and values into both parts, and then
 * CalWorkPlanDateTime, which derives the end time and stores the running rate and setup time as
 * new defaults. Those defaults are read from PageSettingService once and cached in the instance.
 */
using NCMonitorMVC.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Threading;
using System.Runtime.Serialization.Json;
using System.Data.SqlClient;

namespace NCMonitorMVC.Services
{
    /// <summary>
    /// Holds the cached default running rate and setup time in two fields that start at -1, meaning
    /// "not loaded yet". GetCalcDefaultData fills them on first use and SaveCalcDefaultData
    /// overwrites them, so the cache lives as long as one service instance.
    /// </summary>
    public class WorkPlanService
    {
        /// <summary>工程設定デフォルトセットアップ時間</summary>
        protected double DefSetupTime = -1;
        /// <summary>工程設定デフォルト稼働率</summary>
        protected double DefRunningRate = -1;

        /// <summary>
        /// 工程リストを取得する
        /// </summary>
        /// <param name="Start">取得期間(開始)</param>
        /// <param name="End">取得期間(終了)</param>
        /// <param name="Group1Name">グループ1</param>
        /// <param name="Group2Name">グループ2</param>
        /// <returns>取得結果 工程計画リスト</returns>
        public List<ProductionPlan> GetWorkplanList(DateTimeOffset Start, DateTimeOffset End, string Group1Name, string Group2Name)
        {
            List<ProductionPlan> Result = new List<ProductionPlan>();
            MachineInfoService Isvr = new MachineInfoService();

            // 工作機情報リストを取得する
            List<MachineName> MachineNNList = new List<MachineName>();
            // A negative result means the machine list could not be read, and the caller then gets
            // an empty list rather than an error.
            int Ret = Isvr.GetMachineInfoList(Group1Name, Group2Name, ref MachineNNList);
            if (Ret < 0)
            {
                return Result;
            }

            // A machine whose plans fail to load is skipped silently, so the combined list may
            // lack some machines without any sign of it.
            foreach (MachineName MName in MachineNNList)
            {
                List<ProductionPlan> ProductionPlanList;
                Ret = GetWorkplan(Start, End, MName, out ProductionPlanList);
                if (Ret >= 0)
                {
                    Result.AddRange(ProductionPlanList);
                }
            }
            return Result;
        }
        /// <summary>
        /// 工程計画リストを取得(工作機対象)
        /// </summary>
        /// <param name="Start">取得期間(開始)</param>
        /// <param name="End">取得期間(終了)</param>
        /// <param name="MachineN">工作機名称</param>
        /// <param name="PlanList">取得結果 工程計画エンテリオブジェクト</param>
        /// <returns>取得結果 (1成功 / -1エラー)</returns>
        public int GetWorkplan(DateTimeOffset Start, DateTimeOffset End, MachineName MachineN, out List<ProductionPlan> PlanList)
        {
            // The out list is created before anything else, so callers always get a non-null list.
            // On a -1 result it may still hold the plans that were added before the failure.
            PlanList = new List<ProductionPlan>();

            mworkingDBContext db = new mworkingDBContext();
            // The machine id must be set on the context before workplans is queried, because it
            // selects which machine's plans are read.
            db.SetMachineId(MachineN.machine_id);
            // Keeps plans that overlap the period in a loose sense: one of the two ends must be at
            // or after Start, and one must be at or before End. A plan running from before Start
            // to after End also passes, because its end is after Start and its start is before
            // End.
            IEnumerable<workplan> wps = db.workplans
                .Where(m => (m.C_periods >= Start || m.C_periode >= Start)
                            && (m.C_periods <= End || m.C_periode <= End))
                .OrderBy(m => m.C_periods);
            // The query is deferred and only runs in the foreach, which is why the database access
            // sits inside the try.
            try
            {
                foreach (workplan wp in wps)
                {
                    ProductionPlan PlanData = new ProductionPlan();
                    PlanData.wplan1 = wp;
                    SetWorkplan2Data(ref PlanData);
                    PlanData.MachineN = MachineN;
                    PlanList.Add(PlanData);
                }
            }
            catch (Exception)
            {
                return -1;
            }
            return 1;
        }
        /// <summary>
        /// 工程計画情報を取得(工作機対象)
        /// </summary>
        /// <param name="MachineId">工作機Id</param>
        /// <param name="Sno">工程シーケンスNo</param>
        /// <param name="Plan">取得結果 工程エンテリオブジェクト</param>
        /// <returns>取得結果 (1成功 / -1エラー)</returns>
        public int GetWorkplan(int MachineId, int Sno, out ProductionPlan Plan)
        {
            Plan = new ProductionPlan();
            mworkingDBContext db = new mworkingDBContext();
            db.SetMachineId(MachineId);
            workplan wp = null;
            try
            {
                // Find looks the plan up by its key, the sequence number, within the machine set
                // on the context. MachineN is not filled on this path.
                wp = db.workplans.Find(Sno);
            }
            catch (Exception)
            {
                return -1;
            }
            // A missing plan is reported as -1, the same result as a database failure.
            if (wp == null)
            {
                return -1;
            }
            Plan.wplan1 = wp;
            SetWorkplan2Data(ref Plan);

            return 1;
        }
        /// <summary>
        /// ドメイン工程情報から、メンバー変数の工程２にデータをセットする。
        /// </summary>
        /// <param name="Plan">ドメイン工程情報</param>
        protected void SetWorkplan2Data(ref ProductionPlan Plan)
        {
            workplan2 wp2 = new workplan2();
            // All three values must be present on the row. If any one is null, the whole wplan2 is
            // replaced with the fixed defaults (running rate 100, zero cycle and setup time), and
            // the values that were present are discarded.
            int PrmSetFlag = 0;
            int SetuptimeFlag = 0;
            int RunningRateFlag = 0;
            if (Plan.wplan1.C_PlanCycletime.HasValue)
            {
                wp2.C_PlanCycletime = Plan.wplan1.C_PlanCycletime.Value;
                PrmSetFlag = 1;
            }
            if (Plan.wplan1.C_PlanRunningRate.HasValue)
            {
                wp2.C_PlanRunningRate = (double)Plan.wplan1.C_PlanRunningRate.Value;
                SetuptimeFlag = 1;
            }
            if (Plan.wplan1.C_PlanSetuptime.HasValue)
            {
                wp2.C_PlanSetuptime = Plan.wplan1.C_PlanSetuptime.Value;
                RunningRateFlag = 1;
            }
            if (PrmSetFlag == 0 || SetuptimeFlag == 0 || RunningRateFlag == 0)
            {
                // Passing false keeps GetInitWorkplan2 away from the page settings, so loading a
                // list of plans never reads or changes the cached defaults.
                wp2 = GetInitWorkplan2(false);
            }
            Plan.wplan2 = wp2;
        }
        /// <summary>
        /// 工程計画リストを削除する。
        /// </summary>
        /// <param name="Workplanid">工程ID</param>
        /// <returns>取得結果 (1成功 / -1エラー)</returns>
        public int DeleteWorkPlanList(List<string> Workplanid)
        {
            int mid;
            int ret = 1;
            List<WorkplanList> PlanList = new List<WorkplanList>();
            foreach (string worplanid in Workplanid)
            {
                // Each id is expected as "machineId_sequenceNo". Strings that do not split into
                // exactly two parts are skipped, while non-numeric parts make Convert.ToInt32
                // throw, which is not caught here.
                string[] arycolm = worplanid.Split('_');
                if (arycolm.Length == 2)
                {
                    mid = Convert.ToInt32(arycolm[0]);
                    int sno = Convert.ToInt32(arycolm[1]);
                    // Groups the sequence numbers by machine, so that only one context is created
                    // per machine in the loop below.
                    WorkplanList WList = PlanList.Find(delegate (WorkplanList data)
                    {
                        return (data.MachineId == mid);
                    });
                    if (WList == null)
                    {
                        WList = new WorkplanList();
                        WList.WorkplanSno = new List<int>();
                        WList.MachineId = mid;
                        PlanList.Add(WList);
                    }
                    WList.WorkplanSno.Add(sno);
                }
            }
            foreach (WorkplanList work in PlanList)
            {
                mworkingDBContext db = new mworkingDBContext();
                db.SetMachineId(work.MachineId);
                foreach (int sno in work.WorkplanSno)
                {
                    // Each plan is saved on its own. A missing row or a failed save makes the
                    // result -1, pending changes are dropped with a fresh context, and the loop
                    // moves on to the next plan.
                    try
                    {
                        workplan wpdata = db.workplans.Find(sno);
                        db.workplans.Remove(wpdata);
                        db.SaveChanges();
                    }
                    catch (Exception)
                    {
                        ret = -1;
                        db = new mworkingDBContext();
                        db.SetMachineId(work.MachineId);
                    }
                }
            }

            return ret;
        }
        /// <summary>
        /// 工程計画情報を設定する。(複製による工程計画の追加）
        /// </summary>
        /// <param name="Plan">工程情報</param>
        /// <param name="MachineId">工作機Idリスト</param>
        /// <returns>取得結果 (1成功 / -1エラー)</returns>
        public int SetWorkPlanList(ProductionPlan Plan, List<int> MachineId)
        {
            int ret = 1;
            // Adds the same wplan1 object to every listed machine through a fresh context each
            // time. Every machine is attempted, and the result is -1 if any one of them failed.
            foreach (int mid in MachineId)
            {
                mworkingDBContext db = new mworkingDBContext();
                try
                {
                    db.SetMachineId(mid);
                    db.workplans.Add(Plan.wplan1);
                    db.SaveChanges();
                }
                catch (Exception)
                {
                    ret = -1;
                }
            }

            return ret;
        }
        /// <summary>
        /// デフォルトの工程計画情報を取得する。
        /// </summary>
        /// <returns>工程計画情報</returns>
        public ProductionPlan GetInitProductionPlan()
        {
            ProductionPlan InitPlan = new ProductionPlan();
            // Builds a one-day plan with empty text fields and a target of 0. The running rate and
            // setup time come from the cached page-setting defaults and are copied into the
            // workplan, so both parts agree.
            workplan Work = GetInitWorkplan();
            Work.C_target = 0;
            workplan2 Work2 = GetInitWorkplan2(true);
            SetWorkplandata(ref Work, Work2);

            InitPlan.wplan1 = Work;
            InitPlan.wplan2 = Work2;
            // CalculateType 0 marks a plan that has not been through CalWorkPlanDateTime, which
            // sets it to the date type it used.
            InitPlan.CalculateType = 0;
            return InitPlan;
        }
        /// <summary>
        /// 工程ドメイン情報から工程２情報に変換して情報をセットする。
        /// </summary>
        /// <param name="Work">ドメイン情報</param>
        /// <param name="Work2">工程２情報</param>
        protected void SetWorkplandata(ref workplan Work, workplan2 Work2)
        {
            // Copies in the opposite direction from GetWorkplan2Data: the non-null wplan2 values
            // overwrite the nullable workplan columns.
            Work.C_PlanCycletime = Work2.C_PlanCycletime;
            Work.C_PlanRunningRate = Work2.C_PlanRunningRate;
            Work.C_PlanSetuptime = Work2.C_PlanSetuptime;
        }
        /// <summary>
        /// 工程情報から工程２情報に変換して情報をセットする。
        /// </summary>
        /// <param name="Work">ドメイン情報</param>
        /// <param name="Work2">工程２情報</param>
        protected int GetWorkplan2Data(workplan Work, ref workplan2 Work2)
        {
            // Only values that are present are copied, and Work2 keeps its earlier values for null
            // columns. The method always returns 1.
            if (Work.C_PlanCycletime.HasValue)
            {
                Work2.C_PlanCycletime = Work.C_PlanCycletime.Value;
            }
            if (Work.C_PlanRunningRate.HasValue)
            {
                Work2.C_PlanRunningRate = (double)Work.C_PlanRunningRate.Value;
            }
            if (Work.C_PlanSetuptime.HasValue)
            {
                Work2.C_PlanSetuptime = Work.C_PlanSetuptime.Value;
            }
            return 1;
        }
        /// <summary>
        /// 工程計画情報を作成する。
        /// </summary>
        /// <param name="Target">目標生産数</param>
        /// <param name="Reserve1">予備１</param>
        /// <param name="Reserve2">予備２</param>
        /// <param name="Reserve3">予備３</param>
        /// <param name="Reserve4">予備４</param>
        /// <param name="Reserve5">予備５</param>
        /// <param name="ProgName1">プログラム名称１</param>
        /// <param name="ProgCommennt1">プログラムコメント１</param>
        /// <returns>工程計画情報</returns>
        public ProductionPlan CreateProductionPlan(int Target, string Reserve1, string Reserve2,
                                        string Reserve3, string Reserve4, string Reserve5,
                                        string ProgName1, string ProgCommennt1)
        {
            // Starts from the default plan, so the period, cycle time, running rate and setup time
            // come from GetInitProductionPlan. Only the target and the text fields given here
            // replace the defaults.
            ProductionPlan Plan = GetInitProductionPlan();
            Plan.wplan1.C_target = Target;
            Plan.wplan1.C_reserve1 = Reserve1;
            Plan.wplan1.C_reserve2 = Reserve2;
            Plan.wplan1.C_reserve3 = Reserve3;
            Plan.wplan1.C_reserve4 = Reserve4;
            Plan.wplan1.C_reserve5 = Reserve5;
            Plan.wplan1.C_ProgName1 = ProgName1;
            Plan.wplan1.C_ProgCommennt1 = ProgCommennt1;
            return Plan;
        }
        /// <summary>
        /// 工程計画情報を取得する。
        /// </summary>
        /// <returns>工程計画情報</returns>
        protected workplan GetInitWorkplan()
        {
            workplan Workplan = new workplan();
            DateTimeOffset NowDateTime = DateTimeOffset.Now;
            // Only whole hours, minutes and seconds of the current time are taken out. The start
            // is therefore the current date with those parts removed, and the end is exactly one
            // day later, both in the local offset.
            TimeSpan NowTime = new TimeSpan(NowDateTime.Hour, NowDateTime.Minute, NowDateTime.Second);
            DateTimeOffset StartDateTime = NowDateTime - NowTime;
            DateTimeOffset EndDateTime = StartDateTime + new TimeSpan(1, 0, 0, 0);
            Workplan.C_periods = StartDateTime;
            Workplan.C_periode = EndDateTime;
            Workplan.C_reserve1 = "";
            Workplan.C_reserve2 = "";
            Workplan.C_reserve3 = "";
            Workplan.C_reserve4 = "";
            Workplan.C_reserve5 = "";
            Workplan.C_ProgName1 = "";
            Workplan.C_ProgCommennt1 = "";
            Workplan.C_target = 0;

            return Workplan;
        }
        /// <summary>
        /// 工程２情報を取得する。
        /// </summary>
        /// <param name="DefPageSetting">デフォルト呼出し</param>
        /// <returns>工程２情報</returns>
        protected workplan2 GetInitWorkplan2(bool DefPageSetting)
        {
            // These fixed values (running rate 100, no setup time) are used when defaults are not
            // requested, and also when reading the page settings fails.
            double RunningRate = 100;
            double SetupTime = 0;
            if (DefPageSetting == true)
            {
                GetCalcDefaultData(out RunningRate, out SetupTime);
            }
            // The setup time is in hours, and 36,000,000,000 ticks make one hour. A default of 1.5
            // gives 54,000,000,000 ticks, which is 90 minutes.
            workplan2 Workplan2 = new workplan2
            {
                C_PlanCycletime = new TimeSpan(0),
                C_PlanRunningRate = RunningRate,
                C_PlanSetuptime = new TimeSpan((long)((SetupTime) * 36000000000))
            };
            return Workplan2;
        }
        /// <summary>
        /// 工程設定の初期値を取得する
        /// </summary>
        /// <param name="RunningRate">稼働率</param>
        /// <param name="SetupTime">セットアップ時間</param>
        /// <returns>処理結果 -1以外0以上 / -1失敗</returns>
        protected int GetCalcDefaultData(out double RunningRate, out double SetupTime)
        {
            //デフォルト設定値を取得してないときのみ取得に行く
            if (DefSetupTime < 0 || DefRunningRate < 0)
            {
                // The out values are set before the settings are read, so that a failed read still
                // returns usable values (0 hours and 100) together with the -1 result.
                SetupTime = 0;
                RunningRate = 100;
                PageSettingService PService = new PageSettingService();
                // The page settings hold whole numbers in hundredths. A stored 8550 becomes a
                // running rate of 85.5, and a stored 125 becomes a setup time of 1.25 hours.
                int defData = PService.GetItemSetting("WorkPlanRunRate", 0);
                if (defData >= 0)
                {
                    DefRunningRate = (double)defData / 100;
                    RunningRate = DefRunningRate;
                }
                else
                {
                    // On failure the cache fields are left as they are, so the next call tries the
                    // settings again. A running rate already read before the setup time failed is
                    // kept in its field.
                    return -1;
                }
                defData = PService.GetItemSetting("WorkPlanSettime", 0);
                if (defData >= 0)
                {
                    DefSetupTime = (double)defData / 100;
                    SetupTime = DefSetupTime;
                }
                else
                {
                    return -1;
                }
            }
            // Reached both on the first call and on later calls, so the cached fields always
            // supply the returned values once both were loaded.
            SetupTime = DefSetupTime;
            RunningRate = DefRunningRate;

            return 1;
        }
        /// <summary>
        /// 工程設定の初期値を更新する
        /// </summary>
        /// <param name="RunningRate">稼働率(-1は更新しない)</param>
        /// <param name="SetupTime">セットアップ時間(-1は更新しない)</param>
        protected void SaveCalcDefaultData(double RunningRate, double SetupTime)
        {
            PageSettingService PService = new PageSettingService();
            // Negative values mean "leave unchanged". CalProductionPlanData returns -1 as the
            // setup time when none was entered, so the stored setup time is kept in that case.
            if (RunningRate >= 0)
            {
                // Values are stored in hundredths and truncated, so 85.555 is stored as 8555 and
                // reads back as 85.55.
                int defData = (int)(RunningRate * 100);
                PService.SeveItemSetting("WorkPlanRunRate", defData, 0);
                DefRunningRate = RunningRate;
            }
            if (SetupTime >= 0)
            {
                int defData = (int)(SetupTime * 100);
                PService.SeveItemSetting("WorkPlanSettime", defData, 0);
                DefSetupTime = SetupTime;
            }
        }
        /// <summary>
        /// 入力情報の計算を実施する
        /// </summary>
        /// <param name="PStartDate">開始日付</param>
        /// <param name="PEndDate">終了日付</param>
        /// <param name="PStartTime">開始時間</param>
        /// <param name="PEndTime">終了時間</param>
        /// <param name="C_PlanCycletime">タクト</param>
        /// <param name="C_PlanRunningRate">稼働率</param>
        /// <param name="C_PlanSetuptime">セットアップ時間</param>
        /// <param name="Plan">工程情報</param>
        public int CalProductionPlanData(string PStartDate, string PEndDate, string PStartTime, string PEndTime,
                                  double? C_PlanCycletime, double? C_PlanRunningRate, double? C_PlanSetuptime, ref ProductionPlan Plan, out double Setuptime)
        {
            CultureInfo ci = new CultureInfo("ja-JP");
            string format;
            CultureInfo ciSysDef;
            // The input format depends on the thread culture: a culture that compares like ja-JP
            // expects year/month/day, and any other culture expects month/day/year. Date and time
            // are joined with a space before parsing, as in a date part followed by " 08:30".
            if (Thread.CurrentThread.CurrentCulture.CompareInfo == ci.CompareInfo)
            {
                format = "yyyy/MM/dd HH:mm";
                ciSysDef = new CultureInfo("ja-JP", false);
            }
            else
            {
                format = "MM/dd/yyyy HH:mm";
                ciSysDef = new CultureInfo("en-US", false);
            }
            Setuptime = -1;
            DateTimeOffset periodDt;
            if (PStartDate != null && PStartTime != null)
            {
                // Input that does not match the chosen format returns -1. A date or time that is
                // null leaves the stored period end unchanged.
                if (!DateTimeOffset.TryParseExact(PStartDate + " " + PStartTime, format, ciSysDef, DateTimeStyles.None, out periodDt))
                {
                    return -1;
                }
                Plan.wplan1.C_periods = periodDt;
            }
            if (PEndDate != null && PEndTime != null)
            {
                if (!DateTimeOffset.TryParseExact(PEndDate + " " + PEndTime, format, ciSysDef, DateTimeStyles.None, out periodDt))
                {
                    return -1;
                }
                Plan.wplan1.C_periode = periodDt;
            }
            if (C_PlanCycletime != null)
            {
                // The cycle time is entered in seconds, and 10,000,000 ticks make one second, so
                // 1.5 becomes 15,000,000 ticks. A null value keeps the previous cycle time.
                Plan.wplan2.C_PlanCycletime = new TimeSpan((long)(C_PlanCycletime * 10000000));
            }
            long temp = 0;
            if (C_PlanSetuptime != null)
            {
                // The setup time is entered in hours, so 0.5 becomes 18,000,000,000 ticks (30
                // minutes). If it is null the setup time is reset to zero, and the out value stays
                // -1.
                temp = (long)(C_PlanSetuptime * 36000000000);
                Setuptime = (double)C_PlanSetuptime;
            }
            Plan.wplan2.C_PlanSetuptime = new TimeSpan(temp);
            // A missing or zero running rate becomes 100. This keeps the later division by the
            // running rate in CalWorkPlanDateTime from dividing by zero.
            if (C_PlanRunningRate == null || C_PlanRunningRate == 0)
            {
                Plan.wplan2.C_PlanRunningRate = 100;
            }
            else
            {
                Plan.wplan2.C_PlanRunningRate = (double)C_PlanRunningRate;
            }
            // Mirrors the computed values into the nullable workplan columns, so that the stored
            // row matches wplan2.
            Plan.wplan1.C_PlanCycletime = Plan.wplan2.C_PlanCycletime;
            Plan.wplan1.C_PlanRunningRate = Plan.wplan2.C_PlanRunningRate;
            Plan.wplan1.C_PlanSetuptime = Plan.wplan2.C_PlanSetuptime;
            return 1;
        }
        /// <summary>
        /// 業務計算実施
        /// </summary>
        /// <param name="Plan">工程情報</param>
        /// <param name="MachineId">工作機Id</param>
        /// <param name="DateType">計算タイプ</param>
        /// <returns>処理結果 (1成功 / -1失敗)</returns>
        public int CalWorkPlanDateTime(ref ProductionPlan Plan, int MachineId, int DateType, double SetupTime)
        {
            // Only date type 2 is calculated. Any other value returns -1 and leaves the plan and
            // the saved defaults untouched.
            if (DateType != 2)
            {
                return -1;
            }
            DateTimeOffset StartDateTime = new DateTimeOffset();
            DateTimeOffset EndDateTime = new DateTimeOffset();
            StartDateTime = Plan.wplan1.C_periods;
            //生産時間 = タクト * 生産数
            TimeSpan ProductionTime = new TimeSpan(Plan.wplan2.C_PlanCycletime.Ticks * Plan.wplan1.C_target);
            //総生産時間 = (生産時間 * (100 / 稼働率)) - 生産時間 + 段取り時間
            TimeSpan TotalProdcutionTime = new TimeSpan((long)(ProductionTime.Ticks * ((100 / Plan.wplan2.C_PlanRunningRate) - 1)));
            TotalProdcutionTime += Plan.wplan2.C_PlanSetuptime;
            //必要稼働時間 = 生産時間 + 総生産時間
            TimeSpan RequProductionTime = ProductionTime + TotalProdcutionTime;

            //工程の終了日時を算出　生産時間 + 段取時間
            ProductionTimeService Psvr = new ProductionTimeService(MachineId);
            // ProductionTimeService works out the end time for this machine from the start, the
            // production time and the extra time. If it fails, the end time is simply the start
            // plus the required time.
            int ret = Psvr.GetProductionEndDateTime(StartDateTime, ProductionTime, TotalProdcutionTime, out EndDateTime);
            if (ret < 0)
            {
                //このエラーは計算できなかった場合の暫定処理
                EndDateTime = StartDateTime + RequProductionTime;
            }

            Plan.wplan1.C_periode = EndDateTime;
            TimeSpan TotalTime = EndDateTime - StartDateTime;
            Plan.ProductionTime = ProductionTime;
            Plan.RequProductionTime = RequProductionTime;
            // Unlike the local variable with a similar name, this property receives the whole span
            // from start to end as returned by ProductionTimeService, not just the extra time.
            Plan.TotalProdcutionTime = TotalTime;
            Plan.CalculateType = DateType;
            // Every successful calculation stores the running rate and setup time as the new
            // defaults for later plans. A setup time of -1 leaves the stored setup time unchanged.
            SaveCalcDefaultData(Plan.wplan2.C_PlanRunningRate,SetupTime);
            return 1;
        }
        /// <summary>
        /// 工程検索
        /// </summary>
        /// <param name="Start">取得期間(開始)</param>
        /// <param name="End">取得期間(終了)</param>
        /// <param name="MachineN">工作機名称</param>
        /// <param name="Search">検索対象</param>
        /// <param name="ResultList">工程リスト</param>
        /// <returns>処理結果 (1成功 / -1失敗)</returns>
        public int GetSearchWorkplans(DateTimeOffset Start, DateTimeOffset End, MachineName MachineN, SearchItems Search, out List<ProductionPlan> ResultList)
        {
            ResultList = new List<ProductionPlan>();

            mworkingDBContext db = new mworkingDBContext();
            db.SetMachineId(MachineN.machine_id);
            // The query is held as IEnumerable, so the regex filters added below run in memory
            // over the rows that matched the period. Only the period condition is sent to the
            // database.
            IEnumerable<workplan> query = db.workplans
                .Where(m => (m.C_periods >= Start || m.C_periode >= Start)
                            && (m.C_periods <= End || m.C_periode <= End));

            foreach (SearchKey searchItem in Search.PlanItem.searchKey)
            {
                string SearchData = searchItem.Value;
                // Empty search values are ignored. Each remaining key adds its own filter, so
                // several keys must all match.
                if (SearchData != "")
                {
                    // Escaping makes the user's text match literally. The condition then anchors
                    // it: "eq" gives a whole-value match, "start" a prefix, "end" a suffix, and
                    // any other condition matches anywhere in the value.
                    SearchData = Regex.Escape(SearchData);
                    if (searchItem.Condition.value == "eq")
                    {
                        SearchData = "^" + SearchData + "$";
                    }
                    else if (searchItem.Condition.value == "start")
                    {
                        SearchData = "^" + SearchData;
                    }
                    else if (searchItem.Condition.value == "end")
                    {
                        SearchData = SearchData + "$";
                    }
                    IEnumerable<workplan> searchdata = null;
                    // A new Regex is created on each pass and captured by that pass's filter, so
                    // earlier filters keep their own pattern. Matching ignores case.
                    Regex regxSC = new Regex(SearchData, RegexOptions.IgnoreCase);
                    //プログラム名称
                    if (searchItem.Key == "C_ProgName1")
                    {
                        // Null values are removed before matching because IsMatch does not accept
                        // null. A key other than the four handled here leaves the query unchanged.
                        searchdata = query.Where(item => item.C_ProgName1 != null).Where(item => regxSC.IsMatch(item.C_ProgName1));
                    }
                    //予約項目1
                    else if (searchItem.Key == "C_reserve1")
                    {
                        searchdata = query.Where(item => item.C_reserve1 != null).Where(item => regxSC.IsMatch(item.C_reserve1));
                    }
                    //予約項目2
                    else if (searchItem.Key == "C_reserve2")
                    {
                        searchdata = query.Where(item => item.C_reserve2 != null).Where(item => regxSC.IsMatch(item.C_reserve2));
                    }
                    //予約項目3
                    else if (searchItem.Key == "C_reserve3")
                    {
                        searchdata = query.Where(item => item.C_reserve3 != null).Where(item => regxSC.IsMatch(item.C_reserve3));
                    }
                    if (searchdata != null)
                    {
                        query = searchdata;
                    }
                    query.ToList();
                }
            }
            // The period query and all regex filters run only when the query is enumerated here,
            // so database and matching failures both end in -1. Results are not sorted by start
            // time, unlike GetWorkplan.
            try
            {
                foreach (workplan wp in query.ToList())
                {
                    ProductionPlan PlanData = new ProductionPlan();
                    PlanData.wplan1 = wp;
                    SetWorkplan2Data(ref PlanData);
                    PlanData.MachineN = MachineN;
                    ResultList.Add(PlanData);
                }
            }
            catch (Exception)
            {
                return -1;
            }
            return 1;
        }
    }
}
