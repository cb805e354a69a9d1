/*
 * Serves the work plan pages for one machine. Index lists the plans of the chosen machine and
 * period. CreateCal and EditCal show forms, and on post they recompute the plan through
 * WorkPlanService before saving it. Delete and DeleteConfirmed remove one plan. The chosen period
 * and machine are carried between requests in TempData under StartDateTime, EndDateTime and
 * MachineId: SetPageConditionDayTime writes them after a calculation or save, and GetMachineId
 * reads the machine back. A failed calculation redirects to the form's GET action, which takes its
 * model from TempData CalPlan or CalEditPlan when present and otherwise from the service.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using NCMonitorMVC.Filters;
using NCMonitorMVC.Services;

namespace NCMonitorMVC.Controllers
{
    public class workplansController : Controller
    {
        /// <summary>
        /// One context per controller instance, shared by every action of the request and released
        /// in Dispose; each action that touches db.workplans calls SetMachineId on it first.
        /// </summary>
        private Models.mworkingDBContext db = new Models.mworkingDBContext();

        //
        // GET: /workplans/
        [PageCondition]
        public ActionResult Index(Models.PageConditionItem PageItem)
        {
            // A MachineId of -1 is handed to the PluralWorkplan index with the same page
            // condition; every other value, including 0, is handled here.
            if (-1 == PageItem.MachineId)
            {
                // Jump to PluralWorkplan page.
                return RedirectToAction("Index","PluralWorkplan", PageItem);
            }

            ViewBag.PageTitle = Resources.SharedString.TitleWorkPlan;
            ViewBag.MachineId = PageItem.MachineId;

            // Get workplan data.
            var workplans = new List<Models.workplan>();
            MachineInfoService machineSv = new MachineInfoService();
            Models.MachineName MachineN = new Models.MachineName();
            if( machineSv.GetMachineInfo(PageItem.MachineId, out MachineN) >= 0 ) {
                WorkPlanService workPlanSv = new WorkPlanService();
                List<Models.ProductionPlan> PlanData;
                // Plans are fetched for the period held in the page condition, and only the wplan1
                // part of each ProductionPlan is passed to the view.
                if( workPlanSv.GetWorkplan(PageItem.StartDateTime, PageItem.EndDateTime, MachineN, out PlanData) >= 0 ) {
                    foreach(Models.ProductionPlan val in PlanData) {
                        workplans.Add(val.wplan1);
                    }
                }
            }
            // get custom item name
            CustomItemNameService custmNameSv = new CustomItemNameService();
            // The key "workplans" selects the custom labels; every view of this controller loads
            // the same dictionary into ViewBag.ItemName.
            ViewBag.ItemName = custmNameSv.GetCstItemDictionaly("workplans");


            return View(workplans);
        }

        /// <summary>
        /// Jump to PageConditionPage
        /// </summary>
        /// <returns></returns>
        public ActionResult JumpToPageConditionPage()
        {
            return RedirectToAction("Index", "PageCondition", new {
                PageTitle = Resources.SharedString.TitleWorkPlan,
                PageName = "workplans",
                ActionName = "Index",
                BMachineGroup = true,
                BMachineName = true,
                BDateTime = true,
                BSpanTime = false,
                BDownload = false,
                BMultiMachine = true,
            });
        }

        public ActionResult CreateCal(int MachineId)
        {
            // A non-positive id gives no machine to plan for, so the user is sent back to the
            // list.
            if (MachineId <= 0)
            {
                return RedirectToAction("Index");
            }

            ViewBag.PageTitle = Resources.SharedString.TitleWorkPlan + " > " + Resources.SharedString.LinkCreate;
            ViewBag.MachineId = MachineId;

            Models.ProductionPlan calPlan = new Models.ProductionPlan();
            // Reading TempData marks the entry for removal at the end of the request, so a stored
            // plan seeds only one redisplay of the form.
            if (TempData["CalPlan"] == null)
            {
                WorkPlanService calSv = new WorkPlanService();
                // Data setting of initial value
                calPlan = calSv.GetInitProductionPlan();
            }
            else
            {
                calPlan = (Models.ProductionPlan)TempData["CalPlan"];
            }

            // Data setting of machine info
            MachineInfoService mInfoSv = new MachineInfoService();
            Models.MachineName CalcedMachineN;

            // The status returned here is not checked; the plan takes whatever machine data the
            // out parameter received.
            mInfoSv.GetMachineInfo(MachineId, out CalcedMachineN);

            calPlan.MachineN = CalcedMachineN;

            CustomItemNameService IReserveItemNameService = new CustomItemNameService();
            Dictionary<string, string> ReserveItemNameDc = IReserveItemNameService.GetCstItemDictionaly("workplans");
            ViewBag.ItemName = ReserveItemNameDc;

            return View(calPlan);
        }

        //
        // POST: /workplans/Create
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult CreateCal(string PStartDate,
                                      string PEndDate,
                                      string PStartTime,
                                      string PEndTime,
                                      string C_reserve1,string C_reserve2,string C_reserve3,string C_reserve4,string C_reserve5,
                                      string C_ProgName1,string C_ProgCommennt1,int C_target,
                                      int    PmachineId,
                                      double? C_PlanCycletime,
                                      double? C_PlanRunningRate,
                                      double? C_PlanSetuptime,
                                      string Create)
        {
            WorkPlanService calSv = new WorkPlanService();
            double CalcedRunningRate = 0;

            // Work
            Models.ProductionPlan plan = new Models.ProductionPlan();
            // Only wplan1 receives the posted fields; wplan2 starts empty and CalculateType 0 is
            // passed into the calculation with it.
            plan.wplan1 = new Models.workplan();
            plan.wplan2 = new Models.workplan2();
            plan.CalculateType = 0;
            plan.wplan1.C_target = C_target;
            plan.wplan1.C_reserve1 = C_reserve1;
            plan.wplan1.C_reserve2 = C_reserve2;
            plan.wplan1.C_reserve3 = C_reserve3;
            plan.wplan1.C_reserve4 = C_reserve4;
            plan.wplan1.C_reserve5 = C_reserve5;
            plan.wplan1.C_ProgName1 = C_ProgName1;
            plan.wplan1.C_ProgCommennt1 = C_ProgCommennt1;

            // Calculate the production plan.
            if (calSv.CalProductionPlanData(PStartDate, PEndDate, PStartTime, PEndTime, C_PlanCycletime, C_PlanRunningRate, C_PlanSetuptime, ref plan, out CalcedRunningRate) < 0)
            {
                // A negative status from CalProductionPlanData returns the user to the create form
                // for the same machine, which shows the entered plan again.
                TempData["CalPlan"] = plan;
                return RedirectToAction("CreateCal", new { MachineId = PmachineId });
            }

            // Create is bound from the posted field of that name and is non-null only when that
            // button was submitted. Otherwise the plan is calculated but not stored, and the page
            // condition is still moved to its period.
            if (Create != null)
            {
                // The machine is set before Add so that the insert goes through this machine's
                // context.
                db.SetMachineId(PmachineId);
                db.workplans.Add(plan.wplan1);
                db.SaveChanges();
            }

            // Set datetime to page condition
            SetPageConditionDayTime(plan.wplan1.C_periods, plan.wplan1.C_periode, PmachineId);

            

            // The period written just above stays in TempData for the Index request that follows.
            return RedirectToAction("Index");
        }

        //
        // GET: /workplans/Edit/5
        public ActionResult EditCal(int? id, int MachineId)
        {
            // A missing id is a malformed request, whereas a non-positive machine id below is
            // reported as not found.
            if( id == null) {
                return new HttpStatusCodeResult(System.Net.HttpStatusCode.BadRequest);
            }
            if (MachineId <= 0)
            {
                return HttpNotFound();
            }

            ViewBag.PageTitle = Resources.SharedString.TitleWorkPlan + " > " + Resources.SharedString.LinkEdit;
            ViewBag.MachineName = GetMachineName(MachineId);
            ViewBag.MachineId = MachineId;

            // Data Init
            Models.ProductionPlan calplan = new Models.ProductionPlan ();
            if (TempData["CalEditPlan"] == null)
            {
                WorkPlanService calSv = new WorkPlanService();
                // A negative status means the plan could not be loaded for this machine and id.
                if (calSv.GetWorkplan(MachineId, id.Value, out calplan) < 0)
                {
                    return HttpNotFound();
                }
                // A freshly loaded plan starts with CalculateType 0, while a plan restored from
                // TempData keeps its own value.
                calplan.CalculateType = 0;
            }
            else
            {
                calplan = (Models.ProductionPlan)TempData["CalEditPlan"];
            }


            // Custom Item Name get
            CustomItemNameService IReserveItemNameService = new CustomItemNameService();
            Dictionary<string, string> ReserveItemNameDc = IReserveItemNameService.GetCstItemDictionaly("workplans");
            ViewBag.ItemName = ReserveItemNameDc;

            return View(calplan);
        }

        //
        // POST: /workplans/Edit/5
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult EditCal([Bind(Include = "wplan1")]Models.ProductionPlan plan,
                                    string PStartDate,
                                    string PEndDate,
                                    string PStartTime,
                                    string PEndTime,
                                    string C_reserve1, string C_reserve2, string C_reserve3, string C_reserve4, string C_reserve5,
                                    string C_ProgName1,string C_ProgCommennt1, int C_target,
                                    int PmachineId,
                                    double? C_PlanCycletime,
                                    double? C_PlanRunningRate,
                                    double? C_PlanSetuptime,
                                    string Create)
        {
            // The Bind attribute limits model binding to wplan1, so wplan2 is always replaced by a
            // new object. All other posted fields are copied into wplan1 by hand.
            if (ModelState.IsValid)
            {
                WorkPlanService calSv = new WorkPlanService();
                double CalcedRunningRate = 0;

                // Work
                plan.wplan2 = new Models.workplan2();
                plan.wplan1.C_target = C_target;
                plan.wplan1.C_reserve1 = C_reserve1;
                plan.wplan1.C_reserve2 = C_reserve2;
                plan.wplan1.C_reserve3 = C_reserve3;
                plan.wplan1.C_reserve4 = C_reserve4;
                plan.wplan1.C_reserve5 = C_reserve5;
                plan.wplan1.C_ProgName1 = C_ProgName1;
                plan.wplan1.C_ProgCommennt1 = C_ProgCommennt1;

                // Calculate the production plan.
                if( calSv.CalProductionPlanData(PStartDate, PEndDate, PStartTime, PEndTime, C_PlanCycletime, C_PlanRunningRate, C_PlanSetuptime, ref plan, out CalcedRunningRate) < 0 ) {
                    // After a failed calculation the edit form reopens for the same record,
                    // identified by wplan1.C_sno.
                    TempData["CalEditPlan"] = plan;
                    return RedirectToAction("EditCal", new { id = plan.wplan1.C_sno, MachineId = PmachineId });
                }
                                
                // Unlike CreateCal, this action moves the page condition period only when the plan
                // is saved.
                if (Create != null)
                {
                    try
                    {
                        db.SetMachineId(PmachineId);
                        // Marking the entry Modified makes SaveChanges write every column of
                        // wplan1 from the posted and calculated values, without reloading the
                        // stored row.
                        db.Entry(plan.wplan1).State = EntityState.Modified;
                        db.SaveChanges();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    // Set date time to page condition page.
                    SetPageConditionDayTime(plan.wplan1.C_periods, plan.wplan1.C_periode, PmachineId);
                }
                return RedirectToAction("Index");
            }
            // Reached only when model state is invalid; the form is shown again with the plan as
            // it was bound.
            return View(plan);
        }

        //
        // GET: /workplans/Delete/5
        public ActionResult Delete(int? id, int MachineId)
        {
            if (id == null)
            {
                return new HttpStatusCodeResult(System.Net.HttpStatusCode.BadRequest);
            }
            if (MachineId <= 0)
            {
                return HttpNotFound();
            }

            ViewBag.PageTitle = Resources.SharedString.TitleWorkPlan + " > " + Resources.SharedString.LinkDelete;
            ViewBag.MachineName = GetMachineName(MachineId);
            ViewBag.MachineId = MachineId;
            TempData["MachineId"] = MachineId;


            // The machine is set before Find so that the lookup uses this machine's context.
            db.SetMachineId(MachineId);
            Models.workplan workplan = null;
            try
            {
                workplan = db.workplans.Find(id);
            }
            catch (Exception)
            {
            }
            // workplan stays null both when no row matches and when the lookup throws, and both
            // cases give 404.
            if (workplan == null)
            {
                return HttpNotFound();
            }

            // Custom Item Name get
            CustomItemNameService IReserveItemNameService = new CustomItemNameService();
            Dictionary<string, string> ReserveItemNameDc = IReserveItemNameService.GetCstItemDictionaly("workplans");
            ViewBag.ItemName = ReserveItemNameDc;

            return View(workplan);
        }

        //
        // POST: /workplans/Delete/5
        [HttpPost, ActionName("Delete")]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteConfirmed(int id)
        {
            // The machine id comes from TempData rather than from the form, so it depends on
            // GetMachineId and its fallback value of 1.
            int MachineId = GetMachineId();
            if (MachineId <= 0)
            {
                return HttpNotFound();
            }
            Models.workplan workplan = null;
            try
            {
                db.SetMachineId(MachineId);
                workplan = db.workplans.Find(id);
                if (workplan == null)
                {
                    return HttpNotFound();
                }
                db.workplans.Remove(workplan);
                db.SaveChanges();
            }
            catch (Exception)
            {
                throw;
            }
            return RedirectToAction("Index");
        }

        /// <summary>
        /// When disposing, the shared context is released along with the controller.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                db.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 機番取得
        /// </summary>
        /// <returns></returns>
        protected int GetMachineId()
        {
            // Without a MachineId in TempData, this method returns 1.
            int MachineId = 1;
            if (TempData["MachineId"] != null)
            {
                MachineId = (int)TempData["MachineId"];
                // Writing the value back keeps it in TempData for the next request, because
                // reading it marked it for removal.
                TempData["MachineId"] = TempData["MachineId"];
            }

            return MachineId;
        }


        /// <summary>
        /// Get Machine Name
        /// </summary>
        /// <param name="MachineId"></param>
        /// <returns></returns>
        public String GetMachineName(int MachineId)
        {
            String MachineName = "";

            // Machine names are read from the settings database through a separate context, not
            // from db.
            using (Models.msettingDBContext mset = new Models.msettingDBContext())
            {
            var MNameData = mset.registermcn.Where(p => p.C_id == MachineId).Select(p => p.C_name);
            // An empty string is returned when no row matches the id or when more than one does.
            if (MNameData.Count() == 1)
            {
                MachineName = MNameData.First();
            }
            }

            return MachineName;
        }



        /// <summary>
        /// 指定された開始時間と終了時間をconditionページの設定に反映する。
        /// </summary>
        /// <param name="Start">開始時間</param>
        /// <param name="End">終了時間</param>
        protected void SetPageConditionDayTime(DateTimeOffset Start, DateTimeOffset End, int MachineId)
        {
            Models.PageConditionItem item = new Models.PageConditionItem();

            // A period already held in TempData takes precedence over the plan's own dates, which
            // are used only when either bound is missing.
            if (TempData["StartDateTime"] != null && TempData["EndDateTime"] != null)
            {
                item.StartDateTime = (DateTimeOffset)TempData["StartDateTime"];
                item.EndDateTime = (DateTimeOffset)TempData["EndDateTime"];
            }
            else
            {
                item.StartDateTime = Start;
                item.EndDateTime = End;
            }

            // A non-positive id leaves MachineId at the default of a new PageConditionItem.
            if (MachineId > 0)
            {
                item.MachineId = MachineId;
            }

            // The stored range is stretched only far enough to touch the plan. For example, with
            // 08:00–12:00 stored and a plan from 05:00 to 07:00, the start moves to 07:00. With a
            // plan from 14:00 to 16:00, the end moves to 14:00.
            if (End < item.StartDateTime)
            {
                item.StartDateTime = End;
            }
            if (Start > item.EndDateTime)
            {
                item.EndDateTime = Start;
            }

            // TempData reSet
            TempData["StartDateTime"] = item.StartDateTime;
            // All three keys are rewritten together, so the next page sees a consistent period and
            // machine.
            TempData["EndDateTime"] = item.EndDateTime;
            TempData["MachineId"] = item.MachineId;
        }


        /// <summary>
        /// Always returns 1; the values that were read are delivered only through the out
        /// parameters.
        /// </summary>
        protected int GetCalcDefaultData(out double RunningRate, out double SetupTime)
        {
            SetupTime   = 0;
            RunningRate = 100;

            PageSettingService pSetSv = new PageSettingService();
            int IsGetSucceeded;

            // Settings are stored as integers in hundredths, so a stored 8550 gives 85.5. A
            // negative return is treated as "not found" and keeps the default, which means a
            // stored negative value can never be read back.
            IsGetSucceeded = pSetSv.GetItemSetting("WorkPlanRunRate", 0);
            if (0 <= IsGetSucceeded)
            {
                RunningRate = (double)IsGetSucceeded / 100.0;
            }
            IsGetSucceeded = pSetSv.GetItemSetting("WorkPlanSettime", 0);
            if (0 <= IsGetSucceeded)
            {
                // A stored 150 gives a setup time of 1.5; a missing setting leaves it at 0.
                SetupTime = (double)IsGetSucceeded / 100.0;
            }

            return 1;
        }


        protected void SaveCalcDefaultData(double RunningRate, double SetupTime)
        {
            PageSettingService pSetSv = new PageSettingService();

            int SettingData;

            if (0 <= RunningRate)
            {
                // The value is scaled to hundredths and truncated by the cast, so 85.5 becomes
                // 8550 and 12.345 becomes 1234.
                SettingData = (int)(RunningRate * 100);
                pSetSv.SeveItemSetting("WorkPlanRunRate", SettingData, 0);
            }

            // Negative values are not written, so the previously stored setting remains.
            if (0 <= SetupTime)
            {
                SettingData = (int)(SetupTime * 100);
                pSetSv.SeveItemSetting("WorkPlanSettime", SettingData, 0);
            }
        }

    }
}
