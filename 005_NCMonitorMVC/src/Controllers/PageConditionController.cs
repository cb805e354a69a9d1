/*
 * Builds and handles a condition menu whose chosen time range, span, machine and groups carry over
 * between requests through TempData. Index only passes visibility flags to the view through
 * ViewBag. PageConditionForm computes a default range from the history-day settings and the first
 * work-time row, replaces any part with values already in TempData, and loads machine and group
 * lists for the partial view. Update parses the posted form, writes every choice back into
 * TempData under the same keys, then redirects to the report action or to the CSV download.
 * GetPageSetting must run before the range is computed, because it sets the day fields that
 * computation reads.
 */
using System;
using System.Collections.Generic;
using NCMonitorMVC.Models;
using NCMonitorMVC.Services;
using System.Linq;
using System.Globalization;
using System.Threading;
using NCMonitorMVC.Resources;

namespace NCMonitorMVC.Controllers
{
    public class PageConditionController : System.Web.Mvc.Controller
    {
        /// <summary>
        /// Days back from today to the default start; GetPageSetting overwrites it on every form
        /// request.
        /// </summary>
        protected int HisStartDays = 1;
        /// <summary>
        /// Days forward from now to the default end; stays 0 until GetPageSetting sets it.
        /// </summary>
        protected int HisEndDays;

        /// <summary>
        /// ページ選択メニューページ表示
        /// </summary>
        /// <param name="BTime">期間指定ウインドウ表示</param>
        public System.Web.Mvc.ActionResult Index(string PageTitle,
                                                 string PageName, 
                                                 string ActionName,
                                                 bool BMachineGroup = false, 
                                                 bool BMachineName = false, 
                                                 bool BDateTime = false, 
                                                 bool BSpanTime = false,
                                                 bool BDownload = false,
                                                 bool BMultiMachine = false,
                                                 bool BTime = true)
        {
            //TITLE ViewBagへPageTitleを渡す
            ViewBag.PageTitle = PageTitle;
            //ページ名 ViewBagにページ名を渡す
            ViewBag.PageName = PageName;
            //Action名 ViewBagにAction名を渡す
            ViewBag.ActionName = ActionName;
            //マシン名表示 ViewBagにMachineName表示/非表示を渡す
            ViewBag.BMachineName = BMachineName;
            //グループ表示 ViewBagにMachineGroup表示/非表示を渡す
            ViewBag.BGroupName = BMachineGroup;
            //日時指示表示 ViewBagにDateTime表示/非表示を渡す
            ViewBag.BDateTime = BDateTime;
            //時間表示指示表示 ViewBagにSpanTime表示/非表示を渡す
            ViewBag.BSpanTime = BSpanTime;
            //ダウンロードボタン有無 ViewBag にダウンロードボタン表示/非表示を渡す
            ViewBag.BDownload = BDownload;
            //マルチマシン表示 ViewBag にマルチマシン表示/非表示を渡す
            ViewBag.BMultiMachine = BMultiMachine;
            //期間指示表示 ViewBag に期間表示/非表示を渡す
            ViewBag.BTime = BTime;
            // Only the flags reach the view here; the range, machine and group values come from
            // PageConditionForm.
            return View();
        }

        /// <summary>
        /// ページ選択メニューフォーム
        /// </summary>
        public System.Web.Mvc.ActionResult PageConditionForm(string PageName,
                                                             string ActionName,
                                                             bool BMachineGroup = false, 
                                                             bool BMachineName = false, 
                                                             bool BDateTime = false, 
                                                             bool BSpanTime = false, 
                                                             bool BToday = false,
                                                             bool BDownload=false,
                                                             bool BMultiMachine = false,
                                                             bool BTime = true,
                                                             string PageTitle = null)
        {
            PageConditionMenuItem PageItem = new PageConditionMenuItem();
            PageItem.PageName = PageName;
            PageItem.ActionName = ActionName;
            // A null title is looked up from the page name and becomes an empty string for unknown
            // pages; a title that was passed in is used even when empty.
            if(PageTitle == null)
            {
                PageItem.PageTitle = GetPageTitle(PageName, ActionName);
            }
            else
            {
                PageItem.PageTitle = PageTitle;
            }
            PageItem.BDate = BDateTime;
            PageItem.BMachineName = BMachineName;
            PageItem.BSpanTime = BSpanTime;
            PageItem.BGroupName = BMachineGroup;
            PageItem.BDownload = BDownload;
            PageItem.BMultiMachine = BMultiMachine;
            PageItem.BTime = BTime;
            // Must come before the two range lines below, which read HisStartDays and HisEndDays.
            GetPageSetting();
            DateTimeOffset timeNow = DateTimeOffset.Now;
            // Current time of day; subtracting it below moves the start back to midnight.
            TimeSpan time = new TimeSpan(timeNow.Hour, timeNow.Minute, timeNow.Second);
            // With HisStartDays 1 and now at 10:30 on day D, the start is 00:00 on day D-1.
            DateTimeOffset dtStart = timeNow - new TimeSpan(HisStartDays, 0, 0, 0) - time;
            // The end is not rounded: with HisEndDays 0 and now at 10:30 on day D, it is 11:30 on
            // day D.
            DateTimeOffset dtEnd = timeNow + new TimeSpan(HisEndDays, 1, 0, 0);
            using (var db = new mworkingDBContext())
            {
                // Stays zero when the work-time table is empty or the query throws, so the start
                // then remains at midnight.
                TimeSpan weekStartTime = new TimeSpan(0);
                try
                {
                    // Only the row with the lowest C_sno counts; with its start time 08:00, the
                    // start becomes 08:00 on day D-1.
                    var r = (from m in db.worktime orderby m.C_sno select m);
                    int count = r.Count();
                    if (count > 0)
                    {
                        weekStartTime = r.First().C_starttime;
                        dtStart += weekStartTime;
                    }
                }
                catch (Exception e)
                {
                    string ts = e.InnerException?.Message;
                }
                // If the shift already began today, the start moves forward a day: now 10:30 and
                // shift 08:00 give 08:00 on day D. At 07:00 the start stays at 08:00 on D-1, the
                // shift that began yesterday; an exactly equal time does not move it.
                if ((BToday == true) && (weekStartTime < time))
                {
                    dtStart += new TimeSpan(1, 0, 0, 0);
                }
                // Remembered values from an earlier Update or form request replace the computed
                // defaults entirely.
                if (TempData["StartDateTime"] != null)
                {
                    dtStart = (DateTimeOffset)TempData["StartDateTime"];
                }
                if (TempData["EndDateTime"] != null)
                {
                    dtEnd = (DateTimeOffset)TempData["EndDateTime"];
                }
                // Written back because TempData values that were read are discarded after the
                // request, so the range, including a computed default, is shown again on the next
                // visit.
                TempData["StartDateTime"] = dtStart;
                TempData["EndDateTime"] = dtEnd;
                string dateFormat;
                CultureInfo info;
                var ci = new CultureInfo("ja-JP");
                // Any culture whose CompareInfo differs from ja-JP gets the month-first US format.
                // Update chooses its parse format the same way, so these strings parse back there.
                if (Thread.CurrentThread.CurrentCulture.CompareInfo == ci.CompareInfo)
                {
                    dateFormat = "yyyy/MM/dd";
                    info = new CultureInfo("ja-JP", false);
                }
                else
                {
                    dateFormat = "MM/dd/yyyy";
                    info = new CultureInfo("en-US", false);
                }
                PageItem.StartDate = dtStart.ToString(dateFormat, info);
                // Times use 24-hour HH:mm, which Update's parse format also expects.
                PageItem.StartTime = dtStart.ToString("HH:mm", info);
                PageItem.EndDate = dtEnd.ToString(dateFormat, info);
                PageItem.EndTime = dtEnd.ToString("HH:mm", info);
                // The lists are attached before they are filled, so the model always holds
                // non-null lists, empty when neither flag is set or the query fails.
                List<MachineName> machineName = new List<MachineName>();
                List<string> group1_name = new List<string>();
                List<string> group2_name = new List<string>();
                PageItem.MachineInfoList = machineName;
                PageItem.Group1NameList = group1_name;
                PageItem.Group2NameList = group2_name;
                if (BMachineGroup || BMachineName)   //マシン名かグループ名が指定されている場合
                {
                    using (var ddb = new msettingDBContext())
                    {
                        try
                        {
                            // Machines keep C_sno order, and each group list keeps the order in
                            // which names first appear. Empty group names are left out and
                            // repeated names are added once.
                            var r = (from p in ddb.registermcn orderby p.C_sno select p);
                            foreach (var mcn in r)
                            {
                                MachineName m = new MachineName();
                                m.machine_id = mcn.C_id;
                                m.macine_name = mcn.C_name;
                                m.group_name = mcn.C_group;
                                m.group2_name = mcn.C_group2;
                                machineName.Add(m);
                                if ((m.group_name != "") && (group1_name.Find(n => n == m.group_name) == null))
                                {
                                    group1_name.Add(m.group_name);  //グループリストに追加
                                }
                                if ((m.group2_name != "") && (group2_name.Find(n => n == m.group2_name) == null))
                                {
                                    group2_name.Add(m.group2_name);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            string ts = e.InnerException?.Message;
                        }
                        // A positive id shows its machine's name if it is in the list. -1 shows
                        // the all-machines label only when multi-machine selection is on. The raw
                        // id goes to ViewBag in every case and is stored again so it survives the
                        // next request.
                        if (TempData["MachineId"] != null)  //マシンIDが指定されている場合
                        {
                            Int32 mid = (Int32)TempData["MachineId"];
                            if (mid > 0)
                            {
                                var target = machineName.Find(m => m.machine_id == mid); //マシンIDからマシン名を求める
                                if (target != null)
                                {
                                    PageItem.MachineName = target.macine_name;   //マシン名を格納する
                                }
                            }
                            else if((mid == -1) && (PageItem.BMultiMachine == true))    // 全マシン指定の場合
                            {
                                PageItem.MachineName = SharedString.PagecndAllMachines;
                            }
                            ViewBag.SelectMachine = mid.ToString();     // ViewBagにそのままマシンIDを格納する
                            TempData["MachineId"] = TempData["MachineId"];
                        }

                        // Group choices are copied to the model and ViewBag and stored again for
                        // the same reason as the machine id.
                        if (TempData["Group1Name"] != null)     //Group1が指定されている場合
                        {
                            PageItem.Group1Name = TempData["Group1Name"].ToString();
                            ViewBag.SelectGroup1 = TempData["Group1Name"].ToString();
                            TempData["Group1Name"] = TempData["Group1Name"];
                        }
                        if (TempData["Group2Name"] != null)     //Group2が指定されている場合
                        {
                            PageItem.Group2Name = TempData["Group2Name"].ToString();
                            ViewBag.SelectGroup2 = TempData["Group2Name"].ToString();
                            TempData["Group2Name"] = TempData["Group2Name"];
                        }

                    }
                }

                // Twenty-four hours is used when no span has been remembered.
                TimeSpan SpanTime = new TimeSpan(24, 0, 0);
                if (TempData["SpanTime"] != null)
                {
                    SpanTime = (TimeSpan)TempData["SpanTime"];
                }
                // Whole hours only: a 36-hour span is 1 day and 12 hours, giving 12 + 24 = 36.
                // Minutes are dropped.
                PageItem.SpanTime = SpanTime.Hours + SpanTime.Days * 24;
                // Stored back even when neither machine nor group is shown, so the span persists
                // across requests.
                TempData["SpanTime"] = SpanTime;
            }
            return PartialView("_PageConditionForm", PageItem);
        }

        /// <summary>
        /// 更新ボタンのアクション
        /// </summary>
        [System.Web.Mvc.HttpPost]
        public System.Web.Mvc.ActionResult Update(PageConditionMenuItem IMenu, string update, string download)
        {
            PageConditionItem PageCndItem = new PageConditionItem();
            // With machine id 0 nothing is stored, and the menu page is shown again with the same
            // flags. No title is passed, and BTime takes Index's default of true.
            if (IMenu.MachineID == 0)    //マシンID = 0の場合
            {
                return RedirectToAction("Index", new
                {
                    PageName = IMenu.PageName,
                    ActionName = IMenu.ActionName,
                    BMachineGroup = IMenu.BGroupName,
                    BMachineName = IMenu.BMachineName,
                    BDateTime = IMenu.BDate,
                    BSpanTime = IMenu.BSpanTime,
                    BDownload = IMenu.BDownload,
                    BMultiMachine = IMenu.BMultiMachine
                });

            }
            // From here each choice is stored in TempData as well as in the result item, so the
            // next form request shows it.
            TempData["MachineId"] = IMenu.MachineID;
            PageCndItem.MachineId = IMenu.MachineID;
            string dateFormat;
            CultureInfo info;
            var ci = new CultureInfo("ja-JP");
            // The same culture test as the form, with date and time joined by a space. Input that
            // does not match the format shows the menu page again.
            if (Thread.CurrentThread.CurrentCulture.CompareInfo == ci.CompareInfo)
            {
                dateFormat = "yyyy/MM/dd HH:mm";
                info = new CultureInfo("ja-JP", false);
            }
            else
            {
                dateFormat = "MM/dd/yyyy HH:mm";
                info = new CultureInfo("en-US", false);
            }
            DateTimeOffset dt;
            dt = new DateTimeOffset();
            DateTimeOffset dtEnd;
            dtEnd = new DateTimeOffset();
            // The string has no offset, so the parsed value takes the local time zone's offset.
            if (!DateTimeOffset.TryParseExact(IMenu.StartDate + " " + IMenu.StartTime, dateFormat, info, DateTimeStyles.None, out dt)
                || !DateTimeOffset.TryParseExact(IMenu.EndDate + " " + IMenu.EndTime, dateFormat, info, DateTimeStyles.None, out dtEnd))
            {
                return RedirectToAction("Index", new
                {
                    PageName = IMenu.PageName,
                    ActionName = IMenu.ActionName,
                    BMachineGroup = IMenu.BGroupName,
                    BMachineName = IMenu.BMachineName,
                    BDateTime = IMenu.BDate,
                    BSpanTime = IMenu.BSpanTime,
                    BDownload = IMenu.BDownload,
                    BMultiMachine = IMenu.BMultiMachine
                });
            }
            TempData["StartDateTime"] = dt;
            TempData["EndDateTime"] = dtEnd;
            PageCndItem.StartDateTime = dt;
            PageCndItem.EndDateTime = dtEnd;

            TimeSpan SpanTime = new TimeSpan(24, 0, 0);
            // A negative value falls back to 24 hours; 0 gives a zero span, and 8 gives eight
            // hours.
            if (IMenu.SpanTime >= 0)
            {
                SpanTime = TimeSpan.FromHours((double)IMenu.SpanTime);
            }
            TempData["SpanTime"] = SpanTime;
            PageCndItem.SpanTime = SpanTime;
            // Stored even when null; a null group then skips that branch in the form.
            TempData["Group1Name"] = IMenu.Group1Name;
            TempData["Group2Name"] = IMenu.Group2Name;
            PageCndItem.Group1Name = IMenu.Group1Name;
            PageCndItem.Group2Name = IMenu.Group2Name;
            // The button whose name was posted decides the result: update goes to ActionName on
            // the PageName controller, with the condition item as route values. Update wins if
            // both were posted, and 404 is returned if neither was.
            if(update!= null)
            {
                return RedirectToAction(IMenu.ActionName, IMenu.PageName, PageCndItem);
            }
            else if(download!= null)
            {
                return DownloadFile(PageCndItem,IMenu);
            }
            return HttpNotFound();
        }




        /// <summary>
        /// Gathers the parsed conditions and the menu's visibility flags into one item and passes
        /// it as route values to GetCsvFile on the Download controller.
        /// </summary>
        protected System.Web.Mvc.ActionResult DownloadFile(PageConditionItem PageItem, PageConditionMenuItem MenuItem)
        {
            DownloadFileItem DownItem = new DownloadFileItem();
            DownItem.PageName = MenuItem.PageName;
            DownItem.StartDateTime = PageItem.StartDateTime;
            DownItem.EndDateTime = PageItem.EndDateTime;
            DownItem.SpanTime = PageItem.SpanTime;
            DownItem.MachineId = PageItem.MachineId;
            DownItem.Group1Name = PageItem.Group1Name;
            DownItem.Group2Name = PageItem.Group2Name;
            DownItem.BDate = MenuItem.BDate;
            DownItem.BSpanTime = MenuItem.BSpanTime;
            DownItem.BMachineName = MenuItem.BMachineName;
            DownItem.BGroupName = MenuItem.BGroupName;
            return RedirectToAction("GetCsvFile", "Download", new DownloadFileItem(DownItem));
        }
        /// <summary>
        /// Maps a page name to a resource title. Detail and plural pages share their base page's
        /// title, and the match is case-sensitive. "operations" gets a title only with the
        /// SelectPage action, and unknown names give an empty string.
        /// </summary>
        protected string GetPageTitle(string PagaName,string ActionName)
        {
            string Title = "";
                switch (PagaName)
                {
                    case "MachiningRecord":
                        Title = SharedString.TitleMachiningRecord;
                        break;
                    case "MachiningRecordDetail":
                        Title = SharedString.TitleMachiningRecord;
                        break;
                    case "PluralMachiningRecord":
                        Title = SharedString.TitleMachiningRecord;
                        break;
                    case "NCAlert":
                        Title = SharedString.TitleAlarmAnalysis;
                        break;
                    case "NCProcessing":
                        Title = SharedString.TitleNCProcessing;
                        break;
                    case "PluralNCProcessing":
                        Title = SharedString.TitleNCProcessing;
                        break;
                    case "NCStatusRecord":
                        Title = SharedString.TitleNCStatusRecord;
                        break;
                    case "NCStatusRecordDayView":
                        Title = SharedString.TitleNCStatusRecordDayView;
                        break;
                    case "PluralNCStatusRecord":
                        Title = SharedString.TitleNCStatusRecord;
                        break;
                    case "PluralNCStatusPower":
                        Title = SharedString.PowerConsumption;
                        break;
                    case "operations":
                        if (ActionName == "SelectPage")
                        {
                            Title = SharedString.TitleOperation;
                        }
                        break;
                    case "productions":
                        Title = SharedString.TitleProduction;
                        break;
                    case "workplans":
                        Title = SharedString.TitleWorkPlan;
                        break;
                    case "PluralWorkplan":
                        Title = SharedString.TitleWorkPlan;
                        break;
                }
            return Title;
        }

        /// <summary>
        /// Reads both history-day settings. A negative start falls back to 1 and a negative end to
        /// 0, so a stored -3 for HistoryStartDays gives 1.
        /// </summary>
        protected void GetPageSetting()
        {
            PageSettingService pageSetting = new PageSettingService();
            int days = pageSetting.GetItemSetting("HistoryStartDays", 0);
            HisStartDays = days >= 0 ? days : 1;
            days = pageSetting.GetItemSetting("HistoryEndDays", 0);
            HisEndDays = days >= 0 ? days : 0;
        }


    }
}
