/*
 * Handles the work plan screens that span every machine in a machine group: listing, bulk delete,
 * bulk registration, a Gantt chart and recalculation of a plan form. JumpToPageConditionPage sends
 * the user to the PageCondition screen, and Index and GanttView take a PageConditionItem built
 * from those conditions. A MachineId of -1 in that item means "whole group"; Index hands any other
 * id to the workplans controller. Bulk registration runs in a loop. CreateBatchData puts a
 * prefilled ProductionPlan in TempData["Plan"] and redirects to the GET CreateBatch, which shows
 * that plan in the form. The POST CreateBatch computes the plan period, writes it to each ticked
 * machine, and then updates the TempData date range through SetPageConditionDayTime.
 */
using NCMonitorMVC.Models;
using NCMonitorMVC.Resources;
using NCMonitorMVC.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace NCMonitorMVC.Controllers
{
    public class PluralWorkplanController : Controller
    {
        // MPPAGE実行ボタンをクリック
        public ActionResult JumpToPageConditionPage()
        {
            // Passes the PageCondition screen flags that switch on machine group, machine name,
            // date-time and multi-machine inputs and switch off span time and download, along with
            // "PluralWorkplan"/"Index" as the page and action names.
            return RedirectToAction("Index", "PageCondition", new { PageTitle = SharedString.TitleWorkPlan, PageName = "PluralWorkplan", ActionName = "Index", BMachineGroup = true, BMachineName = true, BDateTime = true, BSpanTime = false, BDownload = false, BMultiMachine = true });
        }



        /// <summary>
        /// 作業計画の一覧表示
        /// </summary>
        /// <returns></returns>
        [Filters.PageCondition]
        public ActionResult Index(Models.PageConditionItem PageItem)
        {
            int MachineID = PageItem.MachineId;

            // Any real machine id leaves the group-wide list and goes to the single-machine
            // workplans page, carrying the same condition object.
            if (MachineID != -1)
            {
                return RedirectToAction("Index", "workplans", PageItem);
            }

            ViewBag.PageTitle = SharedString.TitleWorkPlan;

            ViewBag.Group1 = PageItem.Group1Name;
            ViewBag.Group2 = PageItem.Group2Name;

            WorkPlanService ws = new WorkPlanService();
            // Reads plans for every machine in Group1/Group2 within the chosen start and end
            // times.
            List<ProductionPlan> lstwp
                = ws.GetWorkplanList(PageItem.StartDateTime, PageItem.EndDateTime, PageItem.Group1Name, PageItem.Group2Name);
            
            CustomItemNameService cis = new CustomItemNameService();
            // Display names for plan fields come from the "workplans" key, the same key used in
            // every action here, so all these views share one set of labels.
            Dictionary<string, string> ItemName = cis.GetCstItemDictionaly("workplans");
            ViewBag.ItemName = ItemName;
            
            return View(lstwp);
        }

        /// <summary>
        /// 作業計画一括削除
        /// </summary>
        /// <param name="MachinePlanID">選択作業計画リスト</param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteBatch(List<string> MachinePlanID)
        {
            List<string> DeleteMachinePlanID = MachinePlanID;

            // When no checkbox is ticked, the posted list binds as null, so nothing is deleted and
            // the user simply returns to Index.
            if (DeleteMachinePlanID != null)
            {
                WorkPlanService ws = new WorkPlanService();

                ws.DeleteWorkPlanList(DeleteMachinePlanID.ToList());
            }

            // Redirecting after the POST means a browser refresh reloads the list instead of
            // resending the delete.
            return RedirectToAction("Index");
        }

        /// <summary>
        /// 作業計画一括登録表示
        /// </summary>
        /// <returns></returns>
        public ActionResult CreateBatch(string Group1, string Group2)
        {
            MachineInfoService mis = new MachineInfoService();
            List<MachineName> macList = new List<MachineName>();
            // Fills macList through the ref argument with the machines belonging to the two
            // groups.
            mis.GetMachineInfoList(Group1, Group2, ref macList);
            ViewBag.MachineList = macList;
            
            // The form's default machine is -1 when the groups contain no machines; otherwise it
            // is the first machine in the list.
            ViewBag.MachineId = -1;
            if (macList.Count() > 0)
            {
                ViewBag.MachineId = macList.First().machine_id;
            }

            ViewBag.Group1Name = Group1;
            ViewBag.Group2Name = Group2;

            ViewBag.PageTitle = SharedString.TitleWorkPlan + " > " + SharedString.LinkCreate;
            
            ProductionPlan pp = new ProductionPlan();

            // TempData["Plan"] is set by CreateBatchData just before it redirects here. Once read,
            // TempData is cleared, so a later plain reload falls back to a fresh plan from
            // GetInitProductionPlan.
            if (TempData["Plan"] == null)
            {
                WorkPlanService ws = new WorkPlanService();
                pp = ws.GetInitProductionPlan();
            }
            else
            {
                pp = (ProductionPlan)TempData["Plan"];
            }

            CustomItemNameService cis = new CustomItemNameService();
            Dictionary<string, string> ItemName = cis.GetCstItemDictionaly("workplans");
            ViewBag.ItemName = ItemName;

            return View(pp);
        }
        
        /// <summary>
        /// 作業計画データ作成（一括登録）
        /// </summary>
        /// <param name="MachineId">設備ID</param>
        /// <param name="StartDateTime">開始</param>
        /// <param name="EndDateTime">終了</param>
        /// <param name="C_reserve1">予備1</param>
        /// <param name="C_reserve2">予備2</param>
        /// <param name="C_reserve3">予備3</param>
        /// <param name="C_reserve4">予備4</param>
        /// <param name="C_reserve5">予備5</param>
        /// <param name="C_ProgName1">ﾌﾟﾛｸﾞﾗﾑ名</param>
        /// <param name="C_ProgCommennt1">ﾌﾟﾛｸﾞﾗﾑｺﾒﾝﾄ</param>
        /// <param name="C_target">ﾀｰｹﾞｯﾄ</param>
        /// <param name="C_PlanCycletime">計画ｻｲｸﾙ[秒]</param>
        /// <param name="C_PlanRunningRate">計画稼働率[%]</param>
        /// <param name="C_PlanSetuptime">計画ｾｯﾄ段取時間[h:m:s]</param>
        /// <returns></returns>
        public ActionResult CreateBatchData(int MachineId, DateTimeOffset StartDateTime, DateTimeOffset EndDateTime, string C_reserve1, string C_reserve2, string C_reserve3, string C_reserve4, string C_reserve5, string C_ProgName1, string C_ProgCommennt1, int C_target, string Pgroup1Name, string Pgroup2Name, TimeSpan C_PlanCycletime, double C_PlanRunningRate, TimeSpan C_PlanSetuptime)
        {
            WorkPlanService ws = new WorkPlanService();

            // Starting from the initial plan keeps defaults in every field that is not overwritten
            // below.
            ProductionPlan pp = ws.GetInitProductionPlan();

            var start = StartDateTime;
            var end = EndDateTime;

            // C_periods and C_periode hold the start and end of the plan period.
            pp.wplan1.C_periods = start;
            pp.wplan1.C_periode = end;
            pp.wplan1.C_reserve1 = C_reserve1;
            pp.wplan1.C_reserve2 = C_reserve2;
            pp.wplan1.C_reserve3 = C_reserve3;
            pp.wplan1.C_reserve4 = C_reserve4;
            pp.wplan1.C_reserve5 = C_reserve5;
            pp.wplan1.C_ProgName1 = C_ProgName1;
            pp.wplan1.C_ProgCommennt1 = C_ProgCommennt1;

            pp.wplan1.C_target = C_target;

            pp.wplan1.C_PlanCycletime = C_PlanCycletime; 
            pp.wplan1.C_PlanRunningRate = C_PlanRunningRate;
            pp.wplan1.C_PlanSetuptime = C_PlanSetuptime; 

            // The cycle time, running rate and setup time are copied into wplan2 as well, so both
            // parts of the plan carry identical timing values.
            pp.wplan2.C_PlanCycletime = C_PlanCycletime;
            pp.wplan2.C_PlanRunningRate = C_PlanRunningRate;
            pp.wplan2.C_PlanSetuptime = C_PlanSetuptime;

            TempData["Plan"] = pp;

            // The group names are passed back so the GET CreateBatch loads the same machine list
            // again.
            return RedirectToAction("CreateBatch", new { Group1 = Pgroup1Name, Group2 = Pgroup2Name });
        }

        /// <summary>
        /// 作業計画一括登録
        /// python版とDBのテーブル名が異なるため、項目を作成して登録する
        /// </summary>
        /// <param name="machineid">設備ID</param>
        /// <param name="PStartDate">開始日</param>
        /// <param name="PEndDate">終了日</param>
        /// <param name="PStartTime">開始時刻</param>
        /// <param name="PEndTime">終了時刻</param>
        /// <param name="C_PlanCycletime">計画サイクル時間</param>
        /// <param name="C_PlanRunningRate">稼働率</param>
        /// <param name="C_PlanSetuptime">計画セット段取時間</param>
        /// <param name="Create">作成ボタン</param>
        [HttpPost()]
        [ValidateAntiForgeryToken]
        public ActionResult CreateBatch(IList<string> machineid, string PStartDate, string PEndDate, string PStartTime, string PEndTime
                                             , string C_reserve1, string C_reserve2, string C_reserve3, string C_reserve4,string C_reserve5
                                             , string C_ProgName1, string C_ProgCommennt1, int C_target
                                             , double? C_PlanCycletime, double? C_PlanRunningRate, double? C_PlanSetuptime
                                             , string Pgroup1Name, string Pgroup2Name, string Create)
        {
            WorkPlanService ws = new WorkPlanService();
            double diffSecTime = -1;

            ProductionPlan pp = new ProductionPlan();
            pp.wplan1 = new workplan();
            pp.wplan2 = new workplan2();

            //確定
            pp.CalculateType = 0;
           
            pp.wplan1.C_target = C_target;
            pp.wplan1.C_reserve1 = C_reserve1;
            pp.wplan1.C_reserve2 = C_reserve2;
            pp.wplan1.C_reserve3 = C_reserve3;
            pp.wplan1.C_reserve4 = C_reserve4;
            pp.wplan1.C_reserve5 = C_reserve5;
            pp.wplan1.C_ProgName1 = C_ProgName1;
            pp.wplan1.C_ProgCommennt1 = C_ProgCommennt1;

            var Group1 = Pgroup1Name;
            var Group2 = Pgroup2Name;            
            
            // Parses the date and time strings and the timing values into pp. On a negative result
            // the user goes back to the form with only the groups. Because TempData["Plan"] is not
            // set on this path, the form comes back with initial values, not the ones just
            // entered.
            int retVal = ws.CalProductionPlanData(PStartDate, PEndDate, PStartTime, PEndTime, C_PlanCycletime, C_PlanRunningRate, C_PlanSetuptime, ref pp, out diffSecTime);
            
            if (retVal < 0)
            {
                return RedirectToAction("CreateBatch", new { Group1 = Group1, Group2 = Group2 });
            }

            //作成処理
            if (Create != null && machineid != null)
            {
                List<int> macList = new List<int>();
                foreach (string p in machineid)
                {
                    // int.Parse throws on a non-numeric id, so one malformed value aborts the
                    // whole batch before anything is written.
                    macList.Add(int.Parse(p));
                }

                // The same computed plan is registered once for each machine id in macList.
                ws.SetWorkPlanList(pp, macList);
            }

            //前ページ条件の日付を設定する
            SetPageConditionDayTime(pp.wplan1.C_periods, pp.wplan1.C_periode);

            return RedirectToAction("Index");
        }

        /// <summary>
        /// ガントチャートで計画表示
        /// </summary>
        /// <returns></returns>
        [Filters.PageCondition]
        public ActionResult GanttView(Models.PageConditionItem PageItem)
        {
            List<ProductionPlan> lstwp = new List<ProductionPlan>();

            WorkPlanService ws = new WorkPlanService();
            ViewBag.ListLinkCnt = "PluralWorkplan";

            // With -1 the chart covers the whole group. Otherwise it shows only that machine's
            // plans, and ListLinkCnt is changed so the list link points at the workplans
            // controller.
            if (PageItem.MachineId == -1)
            {
                lstwp = ws.GetWorkplanList(PageItem.StartDateTime, PageItem.EndDateTime, PageItem.Group1Name, PageItem.Group2Name);
            }
            else
            {
                ViewBag.ListLinkCnt = "workplans";

                MachineInfoService mis = new MachineInfoService();
                MachineName mac = new MachineName();
                // If the machine lookup returns a negative value, lstwp stays empty and the chart
                // is drawn with no plans.
                if (mis.GetMachineInfo(PageItem.MachineId, out mac) >= 0)
                {
                    ws.GetWorkplan(PageItem.StartDateTime, PageItem.EndDateTime, mac, out lstwp);
                }
            }

            ViewBag.Group1 = PageItem.Group1Name;
            ViewBag.Group2 = PageItem.Group2Name;

            ViewBag.MachineId = PageItem.MachineId;

            // Starting with an empty array means ViewBag.Holiday is never null, even when there
            // are no plans or the holiday lookup fails.
            string[] holiday = new string[] { };
            if (lstwp.Count() > 0)
            {
                // Holidays are taken from the calendar of the first plan's machine only, and that
                // one calendar is applied to the whole chart.
                ProgressManagementService pm = new ProgressManagementService(lstwp[0].MachineN.machine_id);
                List<DateTimeOffset> lstHoliday;
                // Only a return value of exactly 1 is treated as success. Any other value leaves
                // the holiday array empty.
                if (pm.GetHolidays(PageItem.StartDateTime, PageItem.EndDateTime, out lstHoliday) == 1)
                {
                    int cnt = lstHoliday.Count;

                    if (cnt > 0)
                    {
                        holiday = new string[cnt];
                        for (int i = 0; i < cnt; i++)
                        {
                            // The fixed en-US culture keeps the output as four-digit year, month
                            // and day separated by slashes, whatever the server's culture is.
                            holiday[i] = lstHoliday[i].ToString("yyyy/MM/dd", new System.Globalization.CultureInfo("en-US", false));
                        }
                    }
                }
            }

            CustomItemNameService cis = new CustomItemNameService();
            Dictionary<string, string> ItemName = cis.GetCstItemDictionaly("workplans");
            ViewBag.ItemName = ItemName;
            
            ViewBag.Holiday = holiday;
            
            return View(lstwp);
        }

        /// <summary>
        /// 日付等遷移
        /// </summary>
        /// <param name="Start">開始</param>
        /// <param name="End">終了</param>
        protected void SetPageConditionDayTime(DateTimeOffset Start, DateTimeOffset End)
        {
            Models.PageConditionItem PageItem = new Models.PageConditionItem();
            PageItem.MachineId = -1;

            // An existing range in TempData is kept and widened. Without one, the range is the
            // plan's own start and end.
            if (TempData["StartDateTime"] != null && TempData["EndDateTime"] != null)
            {
                PageItem.StartDateTime = (DateTimeOffset)TempData["StartDateTime"];
                PageItem.EndDateTime = (DateTimeOffset)TempData["EndDateTime"];
            }
            else
            {
                PageItem.StartDateTime = Start;
                PageItem.EndDateTime = End;
            }

            // Trace: saved range day 10 to day 12, plan day 1 to day 3. End (3) is before start
            // (10), so the start becomes day 3 and the range is day 3 to day 12. A plan starting
            // after the saved end moves the end to the plan's start in the same way.
            if (End < PageItem.StartDateTime)
            {
                PageItem.StartDateTime = End;
            }

            if (Start > PageItem.EndDateTime)
            {
                PageItem.EndDateTime = Start;
            }

            // The range is stored back with MachineId -1, so the state in TempData always
            // describes the group-wide view.
            TempData["StartDateTime"] = PageItem.StartDateTime;
            TempData["EndDateTime"] = PageItem.EndDateTime;
            TempData["MachineId"] = PageItem.MachineId;
        }

        /// <summary>
        /// 作業計画テーブルの作成
        /// </summary>
        /// <param name="PStartDate">開始日</param>
        /// <param name="PEndDate">終了日</param>
        /// <param name="PStartTime">開始時刻</param>
        /// <param name="PEndTime">終了時刻</param>
        /// <param name="C_reserve1">予備1</param>
        /// <param name="C_reserve2">予備2</param>
        /// <param name="C_reserve3">予備3</param>
        /// <param name="C_reserve4">予備4</param>
        /// <param name="C_reserve5">予備5</param>
        /// <param name="C_ProgName1">プログラム名</param>
        /// <param name="C_ProgCommennt1">プログラムコメント</param>
        /// <param name="C_PlanCycletime">計画サイクル時間</param>
        /// <param name="C_PlanSetuptime">計画セット段取時間</param>
        /// <param name="C_PlanRunningRate">計画稼働率</param>
        /// <param name="PmachineId">設備ID</param>
        /// <param name="CalType">実行（開始 | 終了）</param>
        /// <returns></returns>
        public ActionResult UpdateProductionPlan(string PStartDate, string PEndDate, string PStartTime, string PEndTime
                                           , string C_reserve1, string C_reserve2, string C_reserve3, string C_reserve4, string C_reserve5
                                           , string C_ProgName1, string C_ProgCommennt1, int C_target
                                           , double? C_PlanCycletime, double? C_PlanRunningRate, double? C_PlanSetuptime
                                           , string PmachineId, string CalType)
        {
            WorkPlanService ws = new WorkPlanService();

            //パラメータから作業計画(予画面入力値)のセット
            ProductionPlan pp = ws.CreateProductionPlan(C_target, C_reserve1, C_reserve2, C_reserve3, C_reserve4, C_reserve5, C_ProgName1, C_ProgCommennt1);

            double diffSecTime = -1;
            
            // PSel_mac stays -1 when PmachineId is null or not positive. A non-numeric value makes
            // int.Parse throw.
            int PSel_mac = -1;

            if (PmachineId != null)
            {
                int tmp = int.Parse(PmachineId);

                if (tmp > 0)
                {
                    PSel_mac = tmp;
                }
            }

            //CalculateType( 0:開始/終了時刻の確定（入力)、1:開始時刻の再計算、2:終了時刻の再計算 )
                //終了で実行
            int calculateType = -1;
            // "CalTypeEnd" clears the end date and time so they can be derived (type 2), and
            // "CalTypeStart" clears the start (type 1). Any other value leaves calculateType at -1
            // and passes all four inputs through unchanged.
            if (CalType == "CalTypeEnd")
            {
                calculateType = 2;
                PEndDate = null;
                PEndTime = null;
            }
                //開始で実行
            else if (CalType == "CalTypeStart")
            {
                PStartDate = null;
                PStartTime = null;
                calculateType = 1;
            }

            int retVal = ws.CalProductionPlanData(PStartDate, PEndDate, PStartTime, PEndTime, C_PlanCycletime, C_PlanRunningRate, C_PlanSetuptime, ref pp, out diffSecTime);

            // The start or end is recalculated only when a recalculation type was chosen and
            // CalProductionPlanData did not fail. The recalculation uses the selected machine and
            // the diffSecTime that call produced.
            if (calculateType > 0 && retVal >= 0)
            {
                ws.CalWorkPlanDateTime(ref pp, PSel_mac, calculateType, diffSecTime);
            }

            ViewBag.MachineId = PSel_mac;

            CustomItemNameService cis = new CustomItemNameService();
            Dictionary<string, string> ItemName = cis.GetCstItemDictionaly("workplans");
            ViewBag.ItemName = ItemName;
            
            // Returns only the partial form, with the recalculated plan as its model, rather than
            // a full page.
            return PartialView("_ProductionPlanCalForm", pp);
        }
    }
}
