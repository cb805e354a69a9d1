/*
 * Builds the per-machine status rows for the monitor and the group totals made from them. Settings
 * are read once in the constructor. Each refresh loads the information and power tables, and for
 * entries that are stale or whose counter moved it derives produced and defective counts, plan
 * rates and a finish estimate through GetProgressInformation, GetPartCount, GetRecordCount and
 * GetEndDate. The caller keeps its NCStatusData list and a defective-range start between calls and
 * passes them back by ref, so later counts can be advanced by counter differences instead of
 * recounted from records. IsStatusUpdate compares that kept list with the database to decide
 * whether a refresh is worth doing.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using NCMonitorMVC.Models;
using NCMonitorMVC.Controllers;

namespace NCMonitorMVC.Services
{
    /// <summary>
    /// Settings are fixed at construction. ProdSvs and PlanStartMin carry state from
    /// UpdateAllNCStatusData into GetRecordCount across calls on the same instance.
    /// </summary>
    public class NCStatuListService
    {
        // 加工数を数えるものを指定するための定数
        protected const short CoTotal = 1;
        protected const short CoDaily = 2;
        // 加工数を数える方法を指定するための定数
        protected const int CtMcCounter = 0; // 工作機械の加工数を加工数とする
        protected const int CtMcTotal = 1;   // 工作機械の累計生産数を加工数とする
        protected const int CtPlan = 2;      // 生産計画時間内だけを範囲とする
        protected const int CtProg = 3;      // NCプログラム区間での集計を行う
        protected const int CtWorkStart = 4; // 稼働開始日以降を範囲とする
        protected const int CtWorkStartEnd = 5; // 稼働開始日以降を１日集計の範囲とする

        private int MnToCountType = 1; // 累計台数の集計方法
        private int MnDaCountType; // 日毎台数の集計方法
        /// <summary>
        /// Hours below which the remaining time gets warning colour 1. A value under 1 turns every
        /// warning colour off.
        /// </summary>
        private int NoticeHour1 = 24;
        /// <summary>
        /// Second and third warning thresholds. Each one applies only when it is larger than the
        /// one before, so the default 0 leaves them unused.
        /// </summary>
        private int NoticeHour2;
        private int NoticeHour3;
        /// <summary>
        /// Minutes without a collector report before IsCollectorError returns 1. A value of 0
        /// disables the check.
        /// </summary>
        private int MnCollectorErrTm = 10;
        /// <summary>
        /// When 1, the remaining time is the whole calendar span to the expected finish,
        /// non-working time included. Otherwise it is the working-time span.
        /// </summary>
        private int MnRemainTimeType;
        /// <summary>
        /// Planned running rate in percent, used to stretch the measured cycle time. A value of 0
        /// or less skips that step.
        /// </summary>
        private int MnPlanRunRateDa;
        /// <summary>
        /// When 1, UpdateAllNCStatusData creates ProdSvs, and defective counts are taken from
        /// production data.
        /// </summary>
        protected int MnDecDefective;
        /// <summary>
        /// Created only when defective counting is on. While it is non-null, GetRecordCount always
        /// works out its date range and queries defectives.
        /// </summary>
        private productionService ProdSvs;
        /// <summary>
        /// Shortest believable cycle time in seconds. Cycles shorter than this give no finish
        /// estimate.
        /// </summary>
        private int MinCycleTime = 1;
        /// <summary>
        /// Seconds a measured cycle may exceed the planned cycle before the planned one is used
        /// instead.
        /// </summary>
        private int MaxBarchTime = 10;
        /// <summary>
        /// Earliest start from which production data has been loaded. GetRecordCount lowers it and
        /// reloads when a machine needs an earlier range.
        /// </summary>
        private DateTimeOffset PlanStartMin;

        /// <summary>
        /// Only a setting value of 0 or more replaces a field's initial value; a negative one keeps
        /// it.
        /// </summary>
        public NCStatuListService()
        {
            PageSettingService setting = new PageSettingService();
            int num = setting.GetItemSetting("MonitorTotalCountType", 0);
            if (num >= 0) {
                MnToCountType = num; // 累計台数の集計方法
            }
            num = setting.GetItemSetting("MonitorDailyCountType", 0);
            if (num >= 0) {
                MnDaCountType = num;
            }
            num = setting.GetItemSetting("MachiningMinCycleTime", 0);
            if (num >= 0) {
                MinCycleTime = num;
            }
            num = setting.GetItemSetting("MachiningMaxBarChangeTime", 0);
            if (num >= 0) {
                MaxBarchTime = num;
            }
            num = setting.GetItemSetting("NCCountupListNoticeHour1", 0);
            if (num >= 0) {
                NoticeHour1 = num;
            }
            num = setting.GetItemSetting("NCCountupListNoticeHour2", 0);
            if (num >= 0) {
                NoticeHour2 = num;
            }
            num = setting.GetItemSetting("NCCountupListNoticeHour3", 0);
            if (num >= 0) {
                NoticeHour3 = num;
            }
            num = setting.GetItemSetting("MonitorCollecotrErrTime", 0);
            if (num >= 0) {
                MnCollectorErrTm = num;
            }
            num = setting.GetItemSetting("MonitorRemainTimeType", 0);
            if (num >= 0) {
                MnRemainTimeType = num;
            }
            num = setting.GetItemSetting("MonitorPlanRunRateDaily", 0);
            if (num >= 0) {
                MnPlanRunRateDa = num;
            }
            num = setting.GetItemSetting("MonitorDecDefective", 0);
            if (num >= 0) {
                MnDecDefective = num;
            }
            // Zero ticks marks that no production data has been loaded yet.
            PlanStartMin = new DateTimeOffset();
        }

        /// <summary>
        /// Starts from an empty list, so every machine is new in GetStatusInformation. Only the
        /// basic fields from the information and power tables are filled; progress figures are
        /// computed only for lists kept across calls. If the database read fails, the list stays
        /// empty and an empty result is returned.
        /// </summary>
        public List<NCStatus> GetAllNCStatus()
        {
            var MachineData = new List<NCMonitorMVC.Models.NCStatusData>();
            DateTimeOffset df = new DateTimeOffset();
            UpdateAllNCStatusData(ref MachineData, ref df);
            List<NCStatus> result = new List<NCStatus>();
            // データをNCStatusに変換する
            foreach (NCMonitorMVC.Models.NCStatusData nd in MachineData) {
                result.Add(nd.Status);
            }

            return (result);
        }

        /// <summary>
        /// Orders by C_group, then C_group2, then C_name, using culture-sensitive String.Compare. A
        /// null string sorts before any other string.
        /// </summary>
        protected int CompareName(
            NCMonitorMVC.Models.NCStatus a,
            NCMonitorMVC.Models.NCStatus b)
        {
            int result = String.Compare(a.C_group, b.C_group);

            if (result == 0) {
                result = String.Compare(a.C_group2, b.C_group2);
                if (result == 0) {
                    result = String.Compare(a.C_name, b.C_name);
                }
            }
            return (result);
        }

        /// <summary>
        /// Sums the machines from GetAllNCStatus into one row per non-empty C_group. Groups are
        /// numbered 1, 2, … in the order their first machine appears. Only positive preset, count
        /// and plan values are added, so a machine holding -1 or no value adds nothing.
        /// </summary>
        public List<NCStatus> GetGroupNCStatus()
        {
            List<NCStatus> group = new List<NCStatus>();

            // まず全体のデータを取得する
            List<NCStatus> status = GetAllNCStatus();
            if (status == null) {
                return (group);
            }
            int sno = 1;
            foreach (NCStatus s in status) {
                if (s.C_group != "") {
                    NCStatus g = (from x in @group
                                  where x.C_group == s.C_group
                                  select x).FirstOrDefault();
                    // The first machine of a group seeds the row; later machines add to it.
                    if (g == null) {
                        NCStatus st = new NCStatus();
                        st.C_preset = 0;
                        st.C_count = 0;
                        st.C_plan = 0;
                        st.info_sno = sno++;
                        if (s.C_preset > 0) {
                            st.C_preset = s.C_preset;
                        }
                        if (s.C_count > 0) {
                            st.C_count = s.C_count;
                        }
                        if (s.C_plan > 0) {
                            st.C_plan = st.C_plan + s.C_plan;
                        }
                        st.C_group = s.C_group;
                        group.Add(st);
                    }
                    else {
                        if (s.C_preset > 0) {
                            g.C_preset = g.C_preset + s.C_preset;
                        }
                        if (s.C_count > 0) {
                            g.C_count = g.C_count + s.C_count;
                        }
                        if (s.C_plan > 0) {
                            g.C_plan = g.C_plan + s.C_plan;
                        }
                    }
                }
            }
            // Rates are count over target and count over plan in percent, rounded to two places
            // with midpoints away from zero: 37 of 120 gives 30.83. A zero total leaves that rate
            // as NCStatus initialised it.
            foreach (NCStatus g in group) {
                if (g.C_preset > 0) {
                    g.C_AchievementRate = Math.Round((double)g.C_count / (double)g.C_preset * 100.0,
                        2,MidpointRounding.AwayFromZero);
                }
                if (g.C_plan > 0) {
                    g.C_ProgressRate = Math.Round((double)g.C_count / (double)g.C_plan * 100.0,
                        2,MidpointRounding.AwayFromZero);
                }
                if (g.C_preset < 0 || g.C_count < 0) {
                    g.C_AchievementRate = -1.0;
                    g.C_ProgressRate = -1.0;
                }
            }
            return (group);
        }

        /// <summary>
        /// Refreshes Machine in place so the caller can keep it. DefectiveStart is the earliest
        /// time production data was loaded by the previous call. It is passed back updated, so the
        /// next call loads from that same point.
        /// </summary>
        public int UpdateAllNCStatusData(
            ref List<NCMonitorMVC.Models.NCStatusData> Machine,
            ref DateTimeOffset DefectiveStart,
            List<int> MachineId = null)
        {
            // データベースからデータを取得する
            int status = 1;
            // Loads production data from DefectiveStart, or from two days ago when it is unset, up
            // to one hour ahead. That start is recorded in PlanStartMin for GetRecordCount, and
            // the status of this load is replaced by the next call's result.
            if (MnDecDefective == 1) {
                // 加工中止回数要(集計に2時間かかると仮定)
                DateTimeOffset next = DefectiveStart;
                if (DefectiveStart.Ticks == 0) {
                    // 開始時刻がまだ決まってない場合は現在より2日前とする
                    next = DateTimeOffset.Now.AddDays(-2);
                }
                DateTimeOffset end = DateTimeOffset.Now.AddHours(1);
                ProdSvs = new productionService();
                status = ProdSvs.GetProductionDBdata(next, end);
                PlanStartMin = next;
            }
            // On a database failure the negative status is returned and DefectiveStart is left
            // unchanged. Otherwise DefectiveStart takes PlanStartMin, which GetRecordCount may
            // have moved earlier; with defective counting off, that is still zero ticks.
            status = GetStatusInformation(ref Machine, MachineId);
            if (status >= 0) {
                DefectiveStart = PlanStartMin;
            }
            else {
                return status;
            }
            return 1;
        }

        /// <summary>
        /// Groups the same way as GetGroupNCStatus, but over the caller's rows and also over the
        /// unit fields ending in 2. The machine list is only read, and the method always returns 1.
        /// </summary>
        public int GetGroupNCStatusData(
            ref List<NCStatus> MachieStatus,
            out List<NCStatus> GroupSatus)
        {
            GroupSatus = new List<NCStatus>();
            // グループにマージしてゆく
            int sno = 1;
            foreach (NCStatus s in MachieStatus) {
                if (s.C_group != "") {
                    NCStatus g = (from x in GroupSatus
                                  where x.C_group == s.C_group
                                  select x).FirstOrDefault();

                    if (g == null) {
                        NCStatus st = new NCStatus();
                        st.info_sno = sno++;
                        st.C_group = s.C_group;
                        st.C_preset = 0;
                        st.C_count = 0;
                        st.C_plan = 0;
                        if (s.C_preset > 0) {
                            st.C_preset = s.C_preset;
                        }
                        if (s.C_count > 0) {
                            st.C_count = s.C_count;
                        }
                        if (s.C_plan > 0) {
                            st.C_plan = s.C_plan;
                        }
                        // ユニット数
                        st.C_preset2 = 0;
                        st.C_count2 = 0;
                        st.C_plan2 = 0;
                        if (s.C_preset2 > 0) {
                            st.C_preset2 = s.C_preset2;
                        }
                        if (s.C_count2 > 0) {
                            st.C_count2 = s.C_count2;
                        }
                        if (s.C_plan2 > 0) {
                            st.C_plan2 = s.C_plan2;
                        }
                        GroupSatus.Add(st);
                    }
                    else {
                        // 既にあるグループに加算する
                        if (s.C_preset > 0) {
                            g.C_preset = g.C_preset + s.C_preset;
                        }
                        if (s.C_count > 0) {
                            g.C_count = g.C_count + s.C_count;
                        }
                        if (s.C_plan > 0) {
                            g.C_plan = g.C_plan + s.C_plan;
                        }
                        // ユニット数
                        if (s.C_preset2 > 0) {
                            g.C_preset2 = g.C_preset2 + s.C_preset2;
                        }
                        if (s.C_count2 > 0) {
                            g.C_count2 = g.C_count2 + s.C_count2;
                        }
                        if (s.C_plan2 > 0) {
                            g.C_plan2 = g.C_plan2 + s.C_plan2;
                        }
                    }
                }
            }
            // Part and unit rates are computed independently: C_count2 45 against C_plan2 60 gives
            // a unit progress rate of 75.
            foreach (NCStatus g in GroupSatus) {
                // 達成率加工進捗率の計算
                if (g.C_preset > 0) {
                    g.C_AchievementRate = Math.Round((double)g.C_count / (double)g.C_preset * 100.0,
                        2,MidpointRounding.AwayFromZero);
                }
                if (g.C_plan > 0) {
                    g.C_ProgressRate = Math.Round((double)g.C_count / (double)g.C_plan * 100.0,
                        2,MidpointRounding.AwayFromZero);
                }
                if (g.C_preset < 0 || g.C_count < 0) {
                    g.C_AchievementRate = -1.0;
                    g.C_ProgressRate = -1.0;
                }
                // ユニット数
                if (g.C_preset2 > 0) {
                    g.C_AchievementRate2 = Math.Round((double)g.C_count2 / (double)g.C_preset2 * 100.0,
                        2,MidpointRounding.AwayFromZero);
                }
                if (g.C_plan2 > 0) {
                    g.C_ProgressRate2 = Math.Round((double)g.C_count2 / (double)g.C_plan2 * 100.0,
                        2,MidpointRounding.AwayFromZero);
                }
                if (g.C_preset2 < 0 || g.C_count2 < 0) {
                    g.C_AchievementRate2 = -1.0;
                    g.C_ProgressRate2 = -1.0;
                }
            }
            return 1;
        }
        // 更新が必要かどうかの判定
        public int IsStatusUpdate(
            ref List<NCMonitorMVC.Models.NCStatusData> Machine,
            out NCMonitorMVC.Models.NCStatusUpdateFlag UpdateFlag,
            List<int> MachineId = null)
        {
            // Sets flags telling the caller which parts of its kept list differ from the
            // information table. Returns 1 when the flags can be used and -1 when the table cannot
            // be read.
            UpdateFlag = new NCMonitorMVC.Models.NCStatusUpdateFlag();
            // 未設定の場合には更新を行なう
            try {
                // ロックに時間が掛かる場合の処理
                if (Machine.Find(a => a.Modified.Ticks == 0) != null) {
                    // Reached while any entry still has zero-tick Modified, meaning
                    // GetStatusInformation still has first-time work left (ten entries per call at
                    // most). A count update is requested at once. An exception in this check is
                    // ignored, and the full comparison below runs instead.
                    Machine.Find(a => a.Modified.Ticks == 0).Status.machine_id.ToString();
                    UpdateFlag.Count = 1;
                    return (1);
                }
            }
            catch {
            }
            IEnumerable<NCMonitorMVC.Models.information> info = null;
            mstatusDBContext db = null;
            try {
                db = new mstatusDBContext();
                // info is typed IEnumerable, so the MachineId join runs in memory after all rows
                // are read. The query itself runs only when the loop below enumerates it, and a
                // failure there returns -1.
                info = from m in db.information
                        select m;
                if (MachineId != null) {
                    info = from m in info
                           join i in MachineId
                           on m.C_id equals i
                           select m;
                }
            }
            catch {
            }
            // info is null only if creating the context or the query threw.
            if (info == null) {
                db?.Dispose();
                return (-1);
            }

            //　データベースの情報と比較する
            DateTimeOffset Now = DateTimeOffset.Now;
            TimeSpan upspan = new TimeSpan(0, 1, 0);
            try {
                foreach (NCMonitorMVC.Models.information i in info) {
                    NCMonitorMVC.Models.NCStatusData m =
                        Machine.Find(n => n.Status.machine_id == i.C_id);
                    // A machine present in the table but missing from the list sets every flag and
                    // returns at once, without the collector check.
                    if (m == null) {
                        UpdateFlag.Count = 1;
                        UpdateFlag.Status = 1;
                        UpdateFlag.Time = 1;
                        UpdateFlag.Onecycle = 1;
                        return (1);
                    }
                    // 稼働・停止状態
                    if (m.Status.C_status != i.C_status) {
                        UpdateFlag.Status = 1;
                    }
                    // カウンター数
                    if (m.Status.C_mcount != i.C_count) {
                        // A null C_count in the table never equals C_mcount, so it always lands
                        // here.
                        UpdateFlag.Count = 1;
                    }
                    // 残時間(分毎更新なのでここでは判断しない)
                    if (m.Status.C_onestop != i.C_onestop) {
                        UpdateFlag.Onecycle = 1;
                    }
                    if (UpdateFlag.Count == 1 && UpdateFlag.Status == 1
                      && UpdateFlag.Time == 1 && UpdateFlag.Onecycle == 1) {
                        return (1); // 全部OKなら抜ける
                    }
                }
            }
            catch {
                return (-1);
            }
            finally {
                db.Dispose();
            }
            // The collector check is reached only when the loop finished without an early return.
            if (IsCollectorError() == 1) {
                UpdateFlag.CollectorErr = 1;
            }
            return (1);
        }

        /// <summary>
        /// Returns 1 when the collector's last reported time is more than MnCollectorErrTm minutes
        /// old. With 10 minutes and a last report at 10:00, the result is 1 from just after 10:10.
        /// An empty table or a read failure gives 0.
        /// </summary>
        public int IsCollectorError()
        {
            if (MnCollectorErrTm == 0) {
                return (0); // 指定なしの場合
            }
            // 現在の時刻
            DateTimeOffset Now = DateTimeOffset.Now;
            mstatusDBContext db = new mstatusDBContext();
            IEnumerable<collectorstartus> colsts = from m in db.collectorSt
                                                   select m;

            try {
                // Takes the first row as returned, without ordering. First throws on an empty
                // table, and the catch turns that into 0.
                var colst = colsts.First();
                if (colst != null) {
                    DateTimeOffset laste = colst.C_time;
                    TimeSpan span = new TimeSpan(0, MnCollectorErrTm, 0);
                    if (Now - laste > span) {
                        return (1); // 一定時間以上データが送られてない
                    }
                }
            }
            catch (Exception) {
            }
            finally {
                db.Dispose();
            }
            return (0); // タイムアウトでない
        }

        // データベースから加工情報を取得、該当機械が加工情報を持たない場合はデフォルト値の要素を追加
        protected int GetStatusInformation(
            ref List<NCMonitorMVC.Models.NCStatusData> Machine,
            List<int> MachineId)
        {
            // Merges the information and power tables into Machine, adding a default entry for
            // each machine not yet listed. It then recomputes progress for the entries that need
            // it and sorts the list by info_sno.
            mstatusDBContext db = new mstatusDBContext();
            List<NCMonitorMVC.Models.information> info = null;
            List<NCMonitorMVC.Models.power> power = null;
            try {
                // Both tables are read whole into memory. On failure the list is left untouched
                // and -1 is returned.
                info = db.information.ToList();
                power = db.power.ToList();
            }
            catch (Exception e) {
                string s = e.InnerException?.Message;
                return (-1);
            }
            finally {
                db.Dispose();
            }
            // 所定の機械を取り出す
            if (MachineId != null) {
                // With MachineId given, the caller's list is replaced through ref by only the
                // listed machines, and info and power are cut to match. An id listed twice repeats
                // its entries.
                Machine = (from m in Machine
                            join i in MachineId
                            on m.Status.machine_id equals i
                            select m).ToList();
                info = (from m in info
                        join i in MachineId
                        on m.C_id equals i
                        select m).ToList();
                power = (from m in power
                         join i in MachineId
                         on m.C_id equals i
                         select m).ToList();
            }
            // 前回まで(十分データがない状態まで)で取得できているデータがないか
            bool NotFound = true;
            // NotFound means the incoming list is empty, so no entry gets progress figures on this
            // call. ReCalc means every entry was computed before, so entries refresh on age or on
            // a counter change. Otherwise only uncomputed entries are filled, up to MaxCount per
            // call.
            bool ReCalc = false;
            if (Machine.Count() > 0) {
                NotFound = false;
                if (Machine.Find(a => a.Modified.Ticks == 0) == null) {
                    ReCalc = true;
                }
            }
            // 更新回数の指定
            int MaxCount = 10;
            // Caps first-time calculations so the slow record queries are spread over several
            // calls. IsStatusUpdate keeps requesting updates until all entries are done.
            int upCount = 0;
            DateTimeStringService st = new DateTimeStringService();
            foreach (NCMonitorMVC.Models.information I in info) {
                // 基本情報
                // Machineを検索する
                NCMonitorMVC.Models.NCStatusData N =
                    Machine.Find(n => n.Status.machine_id == I.C_id);
                NCMonitorMVC.Models.NCStatus status;
                int preMcCount;
                DateTimeOffset now = DateTimeOffset.Now;

                if (N == null) {
                    // 見つからなかったら新規に作る
                    N = new NCMonitorMVC.Models.NCStatusData();
                    status = new NCMonitorMVC.Models.NCStatus();
                    // 初期値のセット
                    status.Init();
                    N.Status = status;
                    status.machine_id = I.C_id;
                    // 列に加える
                    Machine.Add(N);
                    // -1 makes GetRecordCount recount from records instead of adding a counter
                    // difference.
                    preMcCount = -1;  // 前回の工作機械カウント数
                }
                else {
                    // preMcCount keeps the counter from the last call before it is overwritten
                    // with the table value (a null value becomes 0). The difference between the
                    // two is the number of parts made since then.
                    status = N.Status;
                    // Machineを見つける場合は加工数がすでにセットされている
                    preMcCount = N.Status.C_mcount;
                }
                // カウント数をセット
                N.Status.C_mcount = I.C_count.HasValue ? I.C_count.Value : 0;

                status.info_sno = I.C_sno;
                status.C_name = I.C_name;
                status.C_group = I.C_group;
                status.C_group2 = I.C_group2;
                status.C_status = I.C_status;
                status.C_onestop = I.C_onestop;
                status.C_cycletimeTicks = I.C_cycletime.Ticks;
                // A zero cycle time is shown as ---.
                if (status.C_cycletimeTicks > 0) {
                    status.C_cycetimeStr =
                        st.GetShortTimeSpanString(I.C_cycletime, false, true);
                }
                else {
                    status.C_cycetimeStr = "---";
                }
                // 消費電力
                // 機械の検索 この部分は件数が多くない想定
                foreach (var po in power) {
                    if (po.C_id == I.C_id) {
                        // C_seteco of -1 or less shows no consumption. Otherwise the shown value
                        // is C_pwrcycle × 0.1, rounded to even and divided by 100: 1234 gives
                        // 1.23kWh. Values below 5 are shown as 0.01kWh.
                        if (po.C_seteco > -1) {
                            status.C_PowerConsumption = po.C_pwrcycle;
                            double power1cy = 0.01; // 最低0.01kWh
                            if (po.C_pwrcycle >= 5) {
                                power1cy = Math.Round(po.C_pwrcycle * 0.1) / 100.0;
                            }
                            status.C_PowerConsumpStr = power1cy.ToString() + "kWh";
                        }
                        else {
                            status.C_PowerConsumption = 0;
                            status.C_PowerConsumpStr = "---";
                        }
                    }
                }
                // 途中経過
                status.WorkName = I.C_prgname1;
                // A non-empty comment is appended in brackets: P100 with comment Flange gives
                // P100(Flange).
                if (I.C_comment1 != "") {
                    status.WorkName = status.WorkName + "(" + I.C_comment1 + ")";
                }
                TimeSpan upsp = new TimeSpan(0, 1, 0);
                // C_status -1 blanks the work name and copies the raw table count into C_count. It
                // also stretches the refresh interval from one minute to ten. A recalculation
                // below overwrites C_count again.
                if (I.C_status == -1) {
                    // 異常時
                    status.WorkName = "";
                    status.C_count = I.C_count;
                    upsp = new TimeSpan(0, 10, 0);
                }

                bool ReCalcMachine = false;
                if (!NotFound) {
                    if (ReCalc) {
                        // An entry added in this pass has zero-tick Modified, so its age always
                        // exceeds upsp and it is computed.
                        if (now - N.Modified > upsp
                            || preMcCount != N.Status.C_mcount) {
                            // 情報が古くなった時刻 または 工作機械のカウント数が変わってたら更新を指示
                            ReCalcMachine = true;
                        }
                    }
                    else if (N.Modified.Ticks == 0 && upCount < MaxCount) {
                        // In fill mode only uncomputed entries are taken, and upCount counts them
                        // against MaxCount.
                        ReCalcMachine = true;
                    }
                }
                if (ReCalcMachine) {
                    // 累積台数の計算
                    int PreCount = (I.C_preset != null) ? I.C_preset.Value : 0;
                    // A missing preset is passed on as 0. An entry never computed before has no
                    // trustworthy previous counter, so its count is rebuilt from records.
                    if (N.Modified.Ticks == 0) {
                        // 初めての格納時は前回カウンターの値を取らない
                        preMcCount = -1;
                    }
                    int totalCount = I.C_total.HasValue ? I.C_total.Value : 0;

                    // Modified is set before GetProgressInformation, which uses it as the time of
                    // the calculation.
                    N.Modified = now; // 情報が更新された時刻をセット
                    GetProgressInformation(ref N, PreCount, preMcCount, totalCount);
                    upCount++;
                }
            }

            // Sorts by info_sno in ascending order. List.Sort is unstable, so entries with equal
            // numbers may swap places.
            Machine.Sort(
             (NCMonitorMVC.Models.NCStatusData a,
              NCMonitorMVC.Models.NCStatusData b) =>
            {
                return (a.Status.info_sno - b.Status.info_sno);
            });
            return 1;
        }

        // 状況情報（進捗管理から計算）
        protected int GetProgressInformation(
            ref NCMonitorMVC.Models.NCStatusData StatusData,
            int Preset, int PreCount, int TotalCount)
        {
            // Fills one entry's counts, rates, plan figures and finish estimate from the machine's
            // current work plan, as seen at StatusData.Modified. PreCount is the machine counter
            // at the last call, or -1 if unknown. Setting it to -1 here makes GetRecordCount
            // recount from records.
            DateTimeOffset Now = StatusData.Modified;
            ProgressManagementService progressMn =
                new ProgressManagementService(StatusData.Status.machine_id);
            ProgressInfo2 sts = progressMn.GetProgressInfoMonitor(Preset, Now);
            // CountStart remembers the plan start that the stored counts belong to. A different
            // plan means the old total no longer applies.
            if (sts.WorkPlan.C_periods != StatusData.CountStart) {
                // 監視中の稼働計画が切り替わったら再計算
                PreCount = -1;
                StatusData.CountStart = sts.WorkPlan.C_periods;
            }
            // NextReset starts at zero ticks, so the first call always recounts and sets it to the
            // next working-day start. With a day start of 08:00 and now 15:00, that is tomorrow at
            // 08:00.
            if (Now > StatusData.NextReset) {
                // 監視開始時刻を過ぎたならば再計算
                PreCount = -1;
                StatusData.NextReset = GetCounterResetDate(Now, progressMn);
            }
            // A plan that ends before that reset pulls NextReset to the plan end, for example
            // 20:00 today, so the count is rebuilt when the plan closes.
            if (sts.WorkPlan.C_periode > Now
                && sts.WorkPlan.C_periode < StatusData.NextReset) {
                StatusData.NextReset = sts.WorkPlan.C_periode;
            }
            int Actual = -1;
            int Actual2 = -1;
            int Defective = 0;
            int Defective2 = 0;
            // The previous total is passed as GetPartCount's PreCount (C_Actual, or -1 when
            // C_count is unset). The current counter goes in as McCount and the previous counter
            // as PreMcCount, so an incremental update is the old total plus the counter change.
            // Both calls use the same counter and differ only in the count setting chosen by
            // CoTotal or CoDaily.
            if (StatusData.Status.C_mcount >= 0) {
                // 実績台数
                int CurCount =
                  (StatusData.Status.C_count.HasValue) ? StatusData.Status.C_Actual : -1;
                Actual = GetPartCount(StatusData.Status.machine_id, CoTotal,
                    CurCount, StatusData.Status.C_mcount, PreCount, TotalCount,
                    progressMn, StatusData.Modified,
                    sts.WorkPlan, sts.PlanType, out Defective);
                // 実績ユニット数
                int CurCount2 =
                  (StatusData.Status.C_count2.HasValue) ? StatusData.Status.C_Actual2 : -1;
                Actual2 = GetPartCount(StatusData.Status.machine_id, CoDaily,
                    CurCount2, StatusData.Status.C_mcount, PreCount, TotalCount,
                    progressMn, StatusData.Modified,
                    sts.WorkPlan, sts.PlanType, out Defective2);
            }
            // Good parts are produced parts minus defective ones. With no count, Actual stays -1
            // and C_count becomes -1, which GetEndDate treats as no estimate.
            StatusData.Status.C_Defective = Defective;
            StatusData.Status.C_Actual = Actual;
            int total = Actual - Defective;
            StatusData.Status.C_count = total;
            StatusData.Status.C_preset = sts.WorkPlan.C_target;
            StatusData.Status.C_AchievementRate =
                sts.GetTotalAchievementRate(total);
            StatusData.Status.C_ProgressRate =
                sts.GetTotalProgressRate(total);
            // 生産計画
            StatusData.Status.C_plan = sts.CurTotalCount;
            StatusData.Status.C_ProgressDiff = sts.GetTotalProgressDiff(total);
            // Divides the measured cycle by the planned running rate: 60 s at 80 percent gives 75
            // s. The result is stored in sts before the unit figures are read from it. With no
            // measured cycle and no error state, zero is stored.
            if (MnPlanRunRateDa > 0) {
                // この計画の中でかかっているサイクル時間 
                TimeSpan cycletm = new TimeSpan(StatusData.Status.C_cycletimeTicks);
                if (cycletm.Ticks > 0) {
                    // 運転率を使って逆算する
                    long sctm = cycletm.Ticks * 100 / MnPlanRunRateDa;
                    sts.CycleTime = new TimeSpan(sctm);
                }
                else if (StatusData.Status.C_status != -1) {
                    // サイクル時間が取れていない場合には指標を設置
                    sts.CycleTime = new TimeSpan(0);
                }
            }
            // 指標ユニット数
            StatusData.Status.C_Defective2 = Defective2;
            StatusData.Status.C_Actual2 = Actual2;
            int total2 = Actual2 - Defective2;
            StatusData.Status.C_count2 = total2;
            StatusData.Status.C_preset2 = sts.UnitCount;
            StatusData.Status.C_AchievementRate2 =
                sts.GetUnitAchievementRate(total2);
            StatusData.Status.C_ProgressRate2 =
                sts.GetUnitProgressRate(total2);
            // 生産計画
            StatusData.Status.C_plan2 = sts.CurUnitCount;
            StatusData.Status.C_ProgressDiff2 = sts.GetUnitProgressDiff(total2);
            // びこうの20列目を持ってくる
            StatusData.Status.WorkplanReserve1 = sts.WorkPlan.C_reserve1;
            // びこうの21列目を取ってくる
            StatusData.Status.WorkplanReserve2 = sts.WorkPlan.C_reserve2;
            // Null remarks become empty strings.
            if (StatusData.Status.WorkplanReserve1 == null)
            {
                StatusData.Status.WorkplanReserve1 = "";
            }
            if (StatusData.Status.WorkplanReserve2 == null)
            {
                StatusData.Status.WorkplanReserve2 = "";
            }
            // gantt番号を格納
            StatusData.Status.C_PlanType = sts.PlanType;
            // 完了見込み時刻等を計算しておく
            GetEndDate(ref StatusData, Now, sts.WorkPlan);

            return 1;
        }

        // 計画がない時に1日集計の計算で使用する日付
        protected DateTimeOffset GetCounterResetDate(
            DateTimeOffset Now, ProgressManagementService ProgressMn)
        {
            // Next working-day start after Now.
            return Get1DayCountStartDatetime(Now, ProgressMn, false);
        }
        // 現在時刻を含む日の開始日付を取得する
        protected DateTimeOffset Get1DayCountStartDatetime(
            DateTimeOffset Now, ProgressManagementService ProgressMn, bool Before)
        {
            // Finds a working-day start. With Before true it is the latest start at or before Now;
            // otherwise the next start after Now. With a start of 08:00, Now 15:00 gives today
            // 08:00 or tomorrow 08:00, and Now 06:00 gives yesterday 08:00 or today 08:00.
            DateTimeOffset dt = Now;
            worktime wtime;
            // Without a work-time record, a default worktime is used.
            if (ProgressMn.GetWorkTime(out wtime) < 0) {
                wtime = new worktime();
            }
            // Keeps Now's offset and sets the time of day to the start time. A Now exactly at the
            // start time returns Now for either value of Before.
            dt = Now - Now.TimeOfDay + wtime.C_starttime;
            // 当日が開始時刻を過ぎていたら翌日とする
            if (Now.TimeOfDay > wtime.C_starttime) {
                if (!Before) {
                    dt = dt.AddDays(1);
                }
            }
            else {
                if (Before) {
                    dt = dt.AddDays(-1);
                }
            }
            return (dt);
        }
        // 現在時刻を含む日の終了日付を取得する
        protected DateTimeOffset Get1DayCountEndDatetime(
            DateTimeOffset Now, ProgressManagementService ProgressMn, bool Before)
        {
            // The day is chosen by the start time, but the result is set at the end time. With a
            // start of 08:00 and an end of 17:00 and Before true, Now 15:00 gives today 17:00 and
            // Now 06:00 gives yesterday 17:00. Before false moves each result one day later.
            DateTimeOffset dt = Now;
            worktime wtime;
            if (ProgressMn.GetWorkTime(out wtime) < 0) {
                wtime = new worktime();
            }
            dt = Now - Now.TimeOfDay + wtime.C_endtime;
            // 当日が開始時刻を過ぎていたら翌日とする
            if (Now.TimeOfDay > wtime.C_starttime) {
                if (!Before) {
                    dt = dt.AddDays(1);
                }
            }
            else {
                if (Before) {
                    dt = dt.AddDays(-1);
                }
            }
            return (dt);
        }

        // 加工完了見込み時刻・残り時間の計算
        protected int GetEndDate(ref NCMonitorMVC.Models.NCStatusData StatusData,
                DateTimeOffset Now, NCMonitorMVC.Models.workplan WPlan)
        {
            // Estimates the finish time and remaining time from the parts still missing against
            // C_preset, a cycle time, and the plan's setup time and running rate. The results are
            // written as ticks, strings and a warning colour. Early returns leave both strings as
            // ---, while the ticks and colour keep their earlier values.
            ProductionTimeService ptime =
                new ProductionTimeService(StatusData.Status.machine_id);
            
            DateTimeOffset ecomdt = new DateTimeOffset();
            StatusData.Status.C_ComplDateTimeStr = "---";
            StatusData.Status.C_RemainTimeStr = "---";
            
            // 計画が取得できない場合
            if (StatusData.Status.C_count < 0) {
                return (1); // 出力するものなし
            }

            // Remaining parts: a target of 200 with 150 good gives 50. At a 60 s cycle that is 50
            // minutes of cutting.
            int NpcNum = StatusData.Status.C_preset.Value - StatusData.Status.C_count.Value;
            if (NpcNum <= 0) {
                return (1);     // すでに完了済
            }

            // サイクル時間の計算
            long mintime = this.MinCycleTime * 10000000L;
            // Seconds are turned into ticks at 10,000,000 per second.
            long cycle = StatusData.Status.C_cycletimeTicks;
            // 最新のサイクル時間
            if (WPlan.C_PlanCycletime != null){
                // 上限値がログ上での無意味な値の場合の上限値の
                TimeSpan pcyc = WPlan.C_PlanCycletime.Value;
                // When the plan's cycle is longer than the minimum, a measured cycle below the
                // minimum, or more than MaxBarchTime seconds over the plan, is replaced by the
                // plan's. With a 60 s plan, a measured 75 s becomes 60 s, while a measured 65 s is
                // kept.
                if (pcyc.Ticks > mintime) {
                    long aftertm = this.MaxBarchTime * 10000000L;
                    if (StatusData.Status.C_cycletimeTicks < mintime
                        || StatusData.Status.C_cycletimeTicks > pcyc.Ticks + aftertm) {
                        cycle = pcyc.Ticks;
                    }
                }
            }
            // サイクル時間が取得できない不明な値の場合には処理しない
            if (cycle < mintime) {
                // A cycle still below the minimum, with no plan cycle to fall back on, gives no
                // estimate.
                return (1);     // 計算省略
            }

            // 加工時間の予想(残りの部品点数*サイクルタイム)
            TimeSpan wkTime = new TimeSpan(cycle * NpcNum);
            
            // 加工稼働時間の計算
            ptime.SetStartEndDate(WPlan.C_periods, WPlan.C_periode);
            // 生産時間中の段取時間を取得(現在または将来なら残りを計算)
            TimeSpan setup = new TimeSpan(0);
            // Only setup that ends after Now is counted, and only the part of it from Now onward,
            // as measured by GetRunningTime.
            if (WPlan.C_PlanSetuptime != null) {
                DateTimeOffset std, edd;
                ptime.GetStartEndDateTime(WPlan.C_periods,
                    WPlan.C_PlanSetuptime.Value, out std, out edd);
                if (edd > Now) { // 終了後の段取時間
                    ptime.GetRunningTime(Now, edd, out setup, 1);
                }
            }
            // 停止時間を加算
            TimeSpan stoptime = setup;
            // Adds the idle time implied by the planned running rate. At 80 percent, 50 minutes of
            // cutting gets 50 × (100/80 − 1) = 12.5 minutes more.
            if (WPlan.C_PlanRunningRate != null) {
                stoptime += new TimeSpan(
                    (long)(wkTime.Ticks * (100.0 / (double)WPlan.C_PlanRunningRate.Value - 1.0)));
            }
            // 加工時間+加工時間加算時間=加工完了見込み時間
            TimeSpan endTime = wkTime + stoptime;
            // 終了見込み時刻の計算
            DateTimeOffset dt;
            // Lays endTime onto the working calendar starting at Now to find the finish. A failure
            // returns -1 with the strings still ---.
            if (ptime.GetStartEndDateTime(Now, endTime, out dt, out ecomdt) < 0) {
                return (-1);
            }
            // Otherwise the remaining time stays the working-time sum itself.
            if (this.MnRemainTimeType == 1) {
                // 残り時間（不稼動時間も含める）
                endTime = ecomdt - dt;
            }
            DateTimeStringService strs = new DateTimeStringService();
            // 予想完了時刻
            StatusData.Status.C_ComplDateTimeTicks = ecomdt.Ticks;
            StatusData.Status.C_ComplDateTimeStr =
                strs.GetDateTimeString2(ecomdt, true, false, true, true, false);
            // 残り時間
            StatusData.Status.C_RemainTimeStr =
                strs.GetTimeSpanString(endTime, true, false, false);
            StatusData.Status.C_RemainTimeTicks = endTime.Ticks;
            // 指定時間以内の場合に警告の色をつける
            StatusData.Status.C_RemainTimeCol = GetRemainTimeColor(endTime);
            return (1);
        }

        // 指定時間以内の場合に警告の色をつける
        protected int GetRemainTimeColor(TimeSpan Remain)
        {
            // Returns 1, 2 or 3 for the first threshold the remaining time falls under, and 0
            // otherwise. Each later threshold counts only if it is larger than the previous one.
            // With 24, 48 and 0 hours, 10 h gives 1, 30 h gives 2 and 50 h gives 0.
            if (NoticeHour1 < 1) {
                return (0);
                }

            // 指定時間以内？
            if (TimeSpan.Compare(Remain, new TimeSpan(NoticeHour1, 0, 0)) < 0) {
                return (1);
                }
            
            if (NoticeHour2 <= NoticeHour1) {
                return (0);
                }
            
            // 指定時間以内？
            if (TimeSpan.Compare(Remain, new TimeSpan(NoticeHour2, 0, 0)) < 0) {
                return (2);
                }
            if (NoticeHour3 <= NoticeHour2) {
                return (0);
                }

            // 指定時間以内？
            if (TimeSpan.Compare(Remain, new TimeSpan(NoticeHour3, 0, 0)) < 0) {
                return (3);
                }
            return (0);
        }

        // 加工数を求める関数
        protected int GetPartCount(
                int MachineId,    // 機械Id
                short CoType,     // 数えるものを指定
                int PreCount,     // 加工完了時の前回の値
                int McCount,      // 工作機械のカウンター数
                int PreMcCount,   // 前回の値
                int TotalCount,   // 累計台数
                ProgressManagementService ProgressMn,   // ProgressManagementServiceのオブジェクト
                DateTimeOffset Datetime, // Now
                workplan WPlan,   // 現在の稼働計画
                int WPlanType,    // 現在の稼働計画の種類
                out int Defective) // 不良数
        {
            // Picks the counting method from the setting for CoType. Setting 0 uses the machine
            // counter. Setting 1 uses the machine's running total when it is not negative.
            // Settings 2 to 5 go through GetRecordCount, and any other value gives -1. Defective
            // is set only on the record path.
            int PartCount = -1;
            Defective = 0;
            int CSetting = 0;
            switch (CoType) {
            case CoTotal: // 累計数
                CSetting = MnToCountType;
                break;
            case CoDaily: // 日数
                CSetting = MnDaCountType;
                break;
            default:
                return -1;
            }

            if (CSetting == 0) {
                // 工作機械から直接
                PartCount = McCount;
                return PartCount;
            }
            if (CSetting == 1) {
                // 工作機械の累計値を使う
                PartCount = (TotalCount >= 0) ? TotalCount : McCount;
                return PartCount;
            }
            if (CSetting == CtPlan || CSetting == CtWorkStart
                || CSetting == CtProg || CSetting == CtWorkStartEnd) {
                // 生産計画単位に動作する
                if (CSetting == CtPlan) { // 生産計画時間内
                    // With setting 2 and plan type 0, the machine counter is used.
                    if (WPlanType == 0) {      // 有効な計画がなければ
                        PartCount = McCount;
                        return PartCount;
                    }
                }
                PartCount =
                    GetRecordCount(MachineId, PreCount, McCount, PreMcCount,
                     ProgressMn, Datetime, WPlan, CSetting, out Defective);
                return PartCount;
            }
            // 他の設定は考えていないのでエラー
            return -1;
        }

        // 生産数を求める関数 加工情報末尾から取り出しながら保存しているデータベースを参照する
        protected int GetRecordCount(
            int MachineId,    // データベースにアクセスする機体番号
            int PreCount,     // 加工完了時の前回の値
            int McCount,      // 工作機械のカウンター数
            int PreMcCount,   // 前回の値
            ProgressManagementService ProgressMn,   // ProgressManagementServiceのオブジェクト
            DateTimeOffset Datetime, // Now
            workplan WPlan,   // 現在の稼働計画
            int CountSetting, // カウント設定
            out int Defective) // 不良数
        {
            // Returns the part count since the start of the chosen range, either by recounting
            // machining records or by adding the counter change to the previous result. When
            // ProdSvs exists, Defective is set from production data.
            int ResultCount = -1;
            Defective = 0; // ここでは取れないが繰り返すため初期値が必要
            int diff = McCount - PreMcCount;
            DateTimeOffset counterEndDatetime = new DateTimeOffset();
            DateTimeOffset end = Datetime;
            // The range is worked out when a recount is needed or when defectives are to be
            // queried. Setting 2 starts at the plan start if one is set. Otherwise the range
            // starts at the latest working-day start at or before Datetime, moved up to the plan
            // start for settings 4 and 5. Setting 5 also ends at that day's end time.
            if (PreMcCount == -1 || PreCount == -1 || diff < 0 || ProdSvs != null) {
                // 集計開始日のセット
                if (CountSetting == CtPlan) {
                    if (WPlan.C_periods.Ticks != 0) {
                        counterEndDatetime = WPlan.C_periods;
                    }
                }
                if (counterEndDatetime.Ticks == 0) {
                    counterEndDatetime = Get1DayCountStartDatetime(Datetime, ProgressMn, true);
                    if (CountSetting == CtWorkStart || CountSetting == CtWorkStartEnd) {
                        if (WPlan.C_periods > counterEndDatetime) {
                            counterEndDatetime = WPlan.C_periods;
                        }
                    }
                    // 集計範囲を指定
                    if (CountSetting == CtWorkStartEnd) { // １日集計
                        end = Get1DayCountEndDatetime(Datetime, ProgressMn, true);
                    }
                }
            }
            // A recount happens on first use, when the previous total is unknown, or when the
            // counter went backwards, as after a counter reset. Otherwise the result is the
            // previous total plus the counter change: 120 with the counter moving from 455 to 458
            // gives 123. For setting 5 with no range worked out, changes after the day's end time
            // are not added.
            if (PreMcCount == -1 || PreCount == -1 || diff < 0) {
                // 計画開始時刻から加工情報(最新より-NowOffset以前まで）を取り出す
                MachiningRecordService record =
                    new MachiningRecordService(MachineId, counterEndDatetime, end, new TimeSpan(0));
                ResultCount = record.GetTotalCount();
            }
            else {
                // diffを加算していく
                if (CountSetting == CtWorkStartEnd
                    && counterEndDatetime.Ticks == 0
                    && Datetime > Get1DayCountEndDatetime(Datetime, ProgressMn, true)) {
                    // １日集計範囲外で変動する場合(14時～翌14時まで集計の時16:30以降)
                    ResultCount = PreCount;
                }
                else {
                    ResultCount = PreCount + diff;
                }
            }
            // Production data is reloaded only when this range starts earlier than anything loaded
            // so far, so machines sharing a start reuse one load.
            if (ProdSvs != null) {
                // 最初にもう少し前から集計しておく(機体ごと日付が同じならパス)
                if (counterEndDatetime < this.PlanStartMin) {
                    DateTimeOffset next = DateTimeOffset.Now.AddHours(1);
                    ProdSvs.GetProductionDBdata(counterEndDatetime, next);
                    PlanStartMin = counterEndDatetime;
                } 
                // A negative defective result leaves Defective at 0.
                int defe = ProdSvs.GetDefectiveCount(MachineId, counterEndDatetime, end);
                if (defe >= 0) {
                    Defective = defe;
                }
            }
            return ResultCount;
        }
    }
}
