/*
 * Drives the operator-record screens for one machine. A request without a chosen machine goes to
 * the shared condition page; the user then picks an input page, and PartIndex lists that page's
 * records for the machine and time range. Create, Edit and Delete load the page layout and machine
 * name, hand the record to operationRecordService and redirect back to PartIndex. The page number
 * travels in the URL or, after a post, in TempData["SelectPageNo"]. A new or retimed record widens
 * the time range kept in TempData so the listing still covers it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Mvc;
using NCMonitorMVC.Models;
using NCMonitorMVC.Filters;
using NCMonitorMVC.Services;
using NCMonitorMVC.Resources;
using System.Globalization;
using System.Threading;

namespace NCMonitorMVC.Controllers
{
    public class operationsController : Controller
    {
        [PageCondition]
        public ActionResult Index(PageConditionItem PageItem)
        {
            // A MachineId of -1 means no machine has been chosen yet, so the user goes to the
            // condition page first.
            if (PageItem.MachineId == -1)
            {   return JumpToPageConditionPage();   }

            return RedirectToAction("SelectPage", "operations", PageItem);
        }

        public ActionResult JumpToPageConditionPage()
        {
            // The condition page gets the target controller and action plus flags for which inputs
            // to show: machine group, machine name, date range and today, but not span time,
            // download or several machines. ActionName names SelectPage as where it should lead.
            return RedirectToAction("Index", "PageCondition",
                new
                {
                    PageTitle = SharedString.TitleOperation,
                    PageName = "operations",
                    ActionName = "SelectPage",
                    BMachineGroup = true,
                    BMachineName = true,
                    BDateTime = true,
                    BSpanTime = false,
                    BToday = true,
                    BDownload = false,
                    BMultiMachine = false
                });
        }

        [PageCondition]
        public ActionResult SelectPage(PageConditionItem PageItem)
        {
            if (PageItem.MachineId == -1)
            {   return JumpToPageConditionPage();   }

            operationRecordService va = new operationRecordService();
            // Titles of all configurable input pages, for the view to offer as choices; the
            // current conditions are passed along too.
            List<operationPageTitle> pageTitleList = va.GetPageTitle();
            ViewBag.title = pageTitleList;
            ViewBag.pageItem = PageItem;

            return View();
        }

        [PageCondition]
        public ActionResult PartIndex(PageConditionItem PageItem, int? PageNo)
        {
            if (PageItem.MachineId == -1)
            {   return JumpToPageConditionPage();   }

            // An explicit PageNo wins. Otherwise the number left in TempData by Create or
            // DeleteConfirmed is used, and SelectFlag records that it came from there.
            int PageSelect = 0;
            bool SelectFlag = false;
            if (PageNo != null)
            {
                PageSelect = (int)PageNo;
            }
            else if (TempData["SelectPageNo"] != null)
            {
                SelectFlag = true;
                PageSelect = (int)TempData["SelectPageNo"];
            }

            // Zero or less means no page is known, so the user chooses one. A valid number is put
            // back in TempData because reading it marks it for removal.
            if (PageSelect > 0)
            {
                TempData["SelectPageNo"] = PageSelect;
            }
            else
            {
                return RedirectToAction("SelectPage", PageItem);
            }

            if (SelectFlag == true)
            {
                // When the page came from TempData, this redirects once with every condition and
                // PageNo in the query string, so the listing URL names its page. That second
                // request takes the PageNo branch.
                return RedirectToAction("PartIndex",
                    new {
                        StartDateTime = PageItem.StartDateTime,
                        EndDateTime = PageItem.EndDateTime,
                        SpanTime = PageItem.SpanTime,
                        MachineId = PageItem.MachineId,
                        Group1Name = PageItem.Group1Name,
                        Group2Name = PageItem.Group2Name,
                        PageNo = PageSelect
                        });
            }

            ViewBag.pageItem = PageItem;
            ViewBag.MachineName = GetMachineName(PageItem.MachineId);
            ViewBag.MachineId = PageItem.MachineId;
            operationRecordService va = new operationRecordService();
            operationTitle pageInfo = va.GetPageTitleInfo(PageSelect);
            // An unknown page number returns to the page list instead of rendering.
            if (pageInfo == null)
                return RedirectToAction("SelectPage", PageItem);
            ViewBag.TitleInfo = pageInfo;

            SetCheckButtonMode();

            var record = new List<operation>();
            // A null result from the service is shown as an empty list.
            List<operation> recordList = va.GetOperationList(PageItem.MachineId, PageItem.StartDateTime, PageItem.EndDateTime, PageSelect);
            if (recordList != null)
                record = recordList;
            return View(record);
        }

        protected string GetMachineName(int MachineId)
        {
            // Counts the registermcn rows with this C_id. Exactly one gives its name; none or
            // several give an empty string. Any exception while querying gives a fixed error text
            // instead of failing the page; the query runs at Count.
            string MachineName = "";
            using (msettingDBContext mdb = new msettingDBContext())
            {
            IQueryable<string> MachineNameValue = from p in mdb.registermcn
                                            where (p.C_id == MachineId)
                                            select p.C_name;
            try
            {
                if (MachineNameValue.Count() == 1)
                {   MachineName = MachineNameValue.First();   }
            }
            catch (Exception)
            {   MachineName = "registermcn Database Error";   }
            }
            return MachineName;
        }

        public ActionResult Create(int PageNo, int MachineId)
        {
            // Builds the empty form for page PageNo. The machine comes from the query string, and
            // the heading is the page title followed by the create link text.
            ViewBag.MachineName = GetMachineName(MachineId);
            ViewBag.MachineId = MachineId;
            operationRecordService va = new operationRecordService();
            operationTitle pageInfo = va.GetPageTitleInfo(PageNo);
            if (pageInfo == null)
                return RedirectToAction("SelectPage");
            ViewBag.TitleInfo = pageInfo;
            ViewBag.PageTitle = pageInfo.PageTitle + " > " + SharedString.LinkCreate;

            SetCheckButtonMode();

            return View();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Create([Bind(Include = "C_id,C_time,C_user_data1,C_user_data2,C_user_data3,C_user_data4,C_user_data5,C_user_data6,"+
                        "C_user_data7,C_user_data8,C_user_data9,C_user_data10,C_user_data11,C_user_data12,C_user_data13,C_user_data14,C_user_data15")] operation operation, int PageNo)
        {

            if (ModelState.IsValid)
            {
                operationRecordService va = new operationRecordService();
                // Any bound C_time is replaced by the current time. The condition range is then
                // widened to include it, so the new record shows up after the redirect.
                DateTimeOffset opTime = DateTimeOffset.Now;
                operation.C_time = opTime;
                SetPageConditionDayTime(operation.C_time, operation.C_id);
                va.SetOperationRecord(operation, PageNo);
                // PartIndex reads this to reopen the same page, since the redirect carries no
                // PageNo.
                TempData["SelectPageNo"] = PageNo;
                return RedirectToAction("PartIndex");
            }

            return View(operation);
        }

        public ActionResult Edit(int? id, int PageNo)
        {
            // A missing id or a page number of zero or less is a bad request. An id not found on
            // that page gives 404.
            if (id == null || PageNo <= 0)
            {   return new HttpStatusCodeResult(HttpStatusCode.BadRequest);   }
            operationRecordService va = new operationRecordService();
            operation operation = va.GetOperationRecord((int)id, PageNo);
            if (operation == null)
            {   return HttpNotFound();   }

            operationTitle pageInfo = va.GetPageTitleInfo(PageNo);
            if (pageInfo == null)
                return RedirectToAction("SelectPage");
            ViewBag.TitleInfo = pageInfo;
            ViewBag.PageTitle = pageInfo.PageTitle + " > " + SharedString.LinkEdit;
            ViewBag.MachineName =  GetMachineName(operation.C_id);

            PageSettingService va2 = new PageSettingService();
            // A negative setting leaves EditDayTime at its initial 1; zero or more replaces it
            // before it goes to the view.
            int retTime = va2.GetItemSetting("OperationEditDayTime", 0);
            if ( retTime >= 0)  { EditDayTime = retTime; }
            ViewBag.EditDayTime = EditDayTime;

            SetCheckButtonMode();

            return View(operation);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Edit([Bind(Include = "C_sno,C_id,C_time,C_user_data1,C_user_data2,C_user_data3,C_user_data4,C_user_data5,C_user_data6,"+
                        "C_user_data7,C_user_data8,C_user_data9,C_user_data10,C_user_data11,C_user_data12,C_user_data13,C_user_data14,C_user_data15")] operation operation, int PageNo,
                                                                string OpDate, string OpTime, int? EditCtime)
        {
            if (ModelState.IsValid)
            {
                // The record time is replaced only when EditCtime is 1; otherwise C_time stays as
                // bound from the form.
                if (EditCtime == 1)
                {
                    string TimeFormat;
                    CultureInfo TimeCuture;
                    CultureInfo jaTimeCommon = new CultureInfo("ja-JP");
                    // With a ja-JP culture the date part is year first (yyyy/MM/dd); otherwise it
                    // is month first (MM/dd/yyyy). The time is always 24-hour HH:mm.
                    if ( Thread.CurrentThread.CurrentCulture.CompareInfo == jaTimeCommon.CompareInfo)
                    {
                        TimeFormat = "yyyy/MM/dd HH:mm";
                        TimeCuture = new CultureInfo("ja-JP", false);
                    }
                    else
                    {
                        TimeFormat = "MM/dd/yyyy HH:mm";
                        TimeCuture = new CultureInfo("en-US", false);
                    }
                    DateTimeOffset NewTime = new DateTimeOffset();
                    // Date and time text are joined with one space and must match the format
                    // exactly, or the form is shown again with an error. With no offset in the text, the local offset
                    // is applied. The range is then widened as on create.
                    if (!DateTimeOffset.TryParseExact(OpDate + " " + OpTime, TimeFormat , TimeCuture , DateTimeStyles.None, out NewTime))
                    {
                        ModelState.AddModelError("", "The date or time is not in the expected format.");
                        operationTitle pageInfo = new operationRecordService().GetPageTitleInfo(PageNo);
                        if (pageInfo == null)
                            return RedirectToAction("SelectPage");
                        ViewBag.TitleInfo = pageInfo;
                        ViewBag.PageTitle = pageInfo.PageTitle + " > " + SharedString.LinkEdit;
                        ViewBag.MachineName = GetMachineName(operation.C_id);
                        SetCheckButtonMode();
                        return View(operation);
                    }
                    operation.C_time = NewTime;
                    SetPageConditionDayTime(operation.C_time, operation.C_id);
                }

                operationRecordService va = new operationRecordService();
                va.ModifyOperationRecord(operation, PageNo);
                // The redirect carries no PageNo, so PartIndex uses TempData["SelectPageNo"] if a
                // value remains there, and otherwise returns to SelectPage.
                return RedirectToAction("PartIndex");
            }
            return View(operation);
        }

        public ActionResult Delete(int? id, int PageNo)
        {
            if (id == null || PageNo <= 0)
            {   return new HttpStatusCodeResult(HttpStatusCode.BadRequest);   }
            // Shows the record for confirmation, checked the same way as Edit: 400 for bad input,
            // 404 for a missing record.
            operationRecordService va = new operationRecordService();
            operation operation = va.GetOperationRecord((int)id, PageNo);
            if (operation == null)
            {   return HttpNotFound();   }

            operationTitle pageInfo = va.GetPageTitleInfo(PageNo);
            if (pageInfo == null)
                return RedirectToAction("SelectPage");
            ViewBag.TitleInfo = pageInfo;
            ViewBag.PageTitle = pageInfo.PageTitle + " > " + SharedString.LinkDelete;

            ViewBag.MachineName =  GetMachineName(operation.C_id);
            SetCheckButtonMode();

            return View(operation);
        }

        /// <summary>
        /// ActionName lets a POST to Delete reach this method. Its name must differ from the GET
        /// action, which takes the same parameters.
        /// </summary>
        [HttpPost, ActionName("Delete")]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteConfirmed(int id, int PageNo)
        {
            operationRecordService va = new operationRecordService();
            va.DeleteOperationRecord(id, PageNo);
            // Stored so PartIndex reopens the page the record was on.
            TempData["SelectPageNo"] = PageNo;
            return RedirectToAction("PartIndex");
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the muserinputDBContext created with the controller.
            if (disposing)
            {   db.Dispose();   }
            base.Dispose(disposing);
        }

        protected void SetCheckButtonMode()
        {
            PageSettingService va = new PageSettingService();
            // The field keeps 1 when the setting is negative, so the default is the user_bool
            // class. Any value of zero or more replaces it, and only 1 turns the class on.
            int retTime = va.GetItemSetting("OperationCheckButton", 0);
            if ( retTime >= 0)  { CheckButton = retTime; }

            if ( CheckButton == 1)
            {   ViewBag.checkClass = "user_bool";   }
            else
            {   ViewBag.checkClass = "";   }
        }

        protected void SetPageConditionDayTime(DateTimeOffset DayTime, int MachineId)
        {
            // Subtracting the hour, minute and second gives that day's midnight; 14:30:15 gives
            // dayStart 00:00:00 and dayEnd 15:30:15. Sub-second parts are not subtracted, so
            // 14:30:15.250 gives 00:00:00.250.
            TimeSpan toDay = new TimeSpan(DayTime.Hour, DayTime.Minute, DayTime.Second);
            DateTimeOffset dayStart = DayTime - toDay;
            DateTimeOffset dayEnd = DayTime.AddHours(1);

            PageConditionItem pageItem = new PageConditionItem();
            // A range already in TempData is only widened: a time before the start moves the start
            // to dayStart, and a time after the end moves the end to dayEnd. Without both values,
            // the range becomes dayStart to dayEnd.
            if (TempData["StartDateTime"] != null && TempData["EndDateTime"] != null)
            {
                pageItem.StartDateTime = (DateTimeOffset)TempData["StartDateTime"];
                pageItem.EndDateTime = (DateTimeOffset)TempData["EndDateTime"];
                if ( DayTime < pageItem.StartDateTime)
                {   pageItem.StartDateTime = dayStart;   }
                if ( DayTime > pageItem.EndDateTime)
                {   pageItem.EndDateTime = dayEnd;   }
            }
            else
            {
                pageItem.StartDateTime = dayStart;
                pageItem.EndDateTime = dayEnd;
            }

            // The machine is stored only for a positive id. The range is always written back,
            // which also keeps it for the next request after it was read above.
            if (MachineId > 0)
            {
                pageItem.MachineId = MachineId;
                TempData["MachineId"] = pageItem.MachineId;
            }
            TempData["StartDateTime"] = pageItem.StartDateTime;
            TempData["EndDateTime"] = pageItem.EndDateTime;
        }

        private muserinputDBContext db = new muserinputDBContext();

        /// <summary>
        /// Initial values, used whenever the matching page setting is negative. Each new controller
        /// instance starts from them again.
        /// </summary>
        private int EditDayTime = 1;
        private int CheckButton = 1;
    }
}
