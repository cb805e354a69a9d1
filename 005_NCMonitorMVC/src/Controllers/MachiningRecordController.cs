/*
 * Shows machining records for one machine over a chosen period and interval by building a
 * MachiningRecordService from the page conditions and passing the record context it returns to the
 * view. A machine id of -1 sends the request to a multi-machine page instead, and a null result
 * gives 404. Index_back and AllMachiningRecord carry the conditions between requests in TempData
 * and restore them when no machine id arrives. When the stored conditions are absent, they send
 * the user to the condition page.
 */
using System;
using System.Web;
using System.Web.Mvc;
using NCMonitorMVC.Filters;
using NCMonitorMVC.Models;
using NCMonitorMVC.Services;

namespace NCMonitorMVC.Controllers
{
    /// <summary>
    /// Each action creates its own service in MRService, and MVC builds a new controller per
    /// request, so the field carries nothing from one request to the next.
    /// </summary>
    public class MachiningRecordController : Controller
    {
        #region フィールド
        /// <summary>加工実績を取得するデータベースアクセスのサービス</summary>
        private MachiningRecordService MRService;
        #endregion

        #region メソッド
        /// <summary>
        /// 加工実績 プログラム一覧表示
        /// </summary>
        /// <returns>加工実績表示画面へのリダイレクト</returns>
        [PageCondition]
        public ActionResult Index(PageConditionItem PageItem)
        {
            // An id of -1 marks a multi-machine selection, and the whole condition object is
            // passed on as route values.
            if (PageItem.MachineId == -1)
                return RedirectToAction("Index", "PluralMachiningRecord", PageItem);

            // 加工データを取得するContextを初期化
            this.MRService = new MachiningRecordService(PageItem.MachineId, PageItem.StartDateTime, PageItem.EndDateTime, PageItem.SpanTime);

            // 実績データを取得
            MachiningRecordContext MRContext = null;
            MRContext = this.MRService.GetProgramMachiningRecord();
            if (MRContext == null)
                return HttpNotFound();
            // 通常時はサイクルタイムの中央値（1）
            int type = 1;
            // The cycle-time type from the service replaces the default only when it is positive.
            // For example, 0 keeps type 1 and the median flags, 2 switches the flags to average,
            // and any other positive value such as 3 still leaves the median flags set.
            int ctType = this.MRService.GetDisplayCycleTimeType();
            if (ctType > 0)
                type = ctType;
            
            ViewBag.CTMed = "true";
            ViewBag.CTAvg = "false";
            if (type == 2)
            {
                ViewBag.CTMed = "false";
                ViewBag.CTAvg = "true";
            }

            ViewBag.Group1Name = PageItem.Group1Name;
            ViewBag.Group2Name = PageItem.Group2Name;

            ViewBag.PageItem = PageItem;

            return View(MRContext);
        }

        /// <summary>
        /// 加工実績 プログラム一覧表示
        /// </summary>
        /// <returns>加工実績表示画面へのリダイレクト</returns>
        public ActionResult Index_back(PageConditionItem PageItem)
        {
            // A nonzero machine id means fresh conditions arrived, so they are stored in TempData
            // for a later request and rendering continues below. A zero id means none were given,
            // so the stored ones are used.
            if (PageItem.MachineId != 0)
            {
                TempData["MachineId"] = PageItem.MachineId;
                TempData["StartDateTime"] = PageItem.StartDateTime;
                TempData["EndDateTime"] = PageItem.EndDateTime;
                TempData["SpanTime"] = PageItem.SpanTime;

                TempData["Group1Name"] = PageItem.Group1Name;
                TempData["Group2Name"] = PageItem.Group2Name;
            }
            else
            {
                // All four required keys must be present, while the group names are optional and
                // copied only when set. The rebuilt conditions reach Index as route values on the
                // redirect.
                if (TempData["StartDateTime"] != null && TempData["EndDateTime"] != null
                    && TempData["MachineId"] != null && TempData["SpanTime"] != null)
                {
                    PageConditionItem buf = new PageConditionItem();
                    // The casts depend on the stored types matching what the branch above writes:
                    // an int, two DateTimeOffset values and a TimeSpan.
                    buf.MachineId = (int)TempData["MachineId"];
                    buf.StartDateTime = (DateTimeOffset)TempData["StartDateTime"];
                    buf.EndDateTime = (DateTimeOffset)TempData["EndDateTime"];
                    buf.SpanTime = (TimeSpan)TempData["SpanTime"];
                    if (TempData["Group1Name"] != null)
                        buf.Group1Name = (String)TempData["Group1Name"];

                    if (TempData["Group2Name"] != null)
                        buf.Group2Name = (String)TempData["Group2Name"];
                    return RedirectToAction("Index", buf);
                }
                else
                    return RedirectToAction("Index", "PageCondition", new
                    {
                        PageTitle = NCMonitorMVC.Resources.SharedString.TitleMachiningRecord,
                        PageName = "MachiningRecord",
                        ActionName = "Index",
                        BMachineGroup = true,
                        BMachineName = true,
                        BDateTime = true,
                        BSpanTime = false
                    });
            }

            // After the conditions are stored, an id of -1 goes to a different list page than the
            // one Index sends it to.
            if (PageItem.MachineId == -1)
                return RedirectToAction("Program", "ListMachiningRecord", PageItem);
            // 加工データを取得するContextを初期化
            this.MRService = new MachiningRecordService(PageItem.MachineId, PageItem.StartDateTime, PageItem.EndDateTime, PageItem.SpanTime);

            // 実績データを取得
            MachiningRecordContext MRContext = null;
            MRContext = this.MRService.GetProgramMachiningRecord();
            if (MRContext == null)
                return HttpNotFound();

            return View(MRContext);
        }

        /// <summary>
        /// 加工実績の条件設定ページへ移動
        /// </summary>
        public ActionResult JumpToPageConditionPage()
        {
            // The route values become query parameters for the condition page and name Index as
            // the action to return to. Unlike the other redirects here, this one also passes
            // Bdownload false and BMultiMachine true.
            return RedirectToAction("Index", "PageCondition", new
            {
                PageTitle = NCMonitorMVC.Resources.SharedString.TitleMachiningRecord,
                PageName = "MachiningRecord",
                ActionName = "Index",
                BMachineGroup = true,
                BMachineName = true,
                BDateTime = true,
                BSpanTime = false,
                Bdownload = false,
                BMultiMachine = true
            });
        }

        /// <summary>
        /// 加工実績 プログラム一覧全件表示
        /// </summary>
        /// <returns>加工実績表示画面へのリダイレクト</returns>
        public ActionResult AllMachiningRecord(PageConditionItem PageItem)
        {
            // Stored conditions replace the incoming ones only when no machine id was given, and
            // group names are not restored here.
            if (PageItem.MachineId == 0 && TempData["StartDateTime"] != null && TempData["EndDateTime"] != null
                 && TempData["MachineId"] != null && TempData["SpanTime"] != null)
            {
                PageItem = new PageConditionItem();
                PageItem.MachineId = (int)TempData["MachineId"];
                PageItem.StartDateTime = (DateTimeOffset)TempData["StartDateTime"];
                PageItem.EndDateTime = (DateTimeOffset)TempData["EndDateTime"];
                PageItem.SpanTime = (TimeSpan)TempData["SpanTime"];
            }

            // This check runs whatever the incoming id is. Unless all four keys are stored, even a
            // request that carries its own conditions goes to the condition page, with
            // AllMachiningRecord as the return action and the interval input enabled.
            if (TempData["StartDateTime"] == null || TempData["EndDateTime"] == null
                 || TempData["MachineId"] == null || TempData["SpanTime"] == null)
                return RedirectToAction("Index", "PageCondition", new
                {
                    PageTitle = NCMonitorMVC.Resources.SharedString.TitleMachiningRecord,
                    PageName = "MachiningRecord",
                    ActionName = "AllMachiningRecord",
                    BMachineGroup = true,
                    BMachineName = true,
                    BDateTime = true,
                    BSpanTime = true
                });



            int mindex = PageItem.MachineId;
            DateTimeOffset sdate = PageItem.StartDateTime;
            DateTimeOffset edate = PageItem.EndDateTime;
            TimeSpan span = PageItem.SpanTime;

            // 加工データを取得するContextを初期化
            this.MRService = new MachiningRecordService(mindex, sdate, edate, span);

            // 実績データを取得
            MachiningRecordContext mRContext = null;
            // Unlike Index, this requests the full record set, passing the machine id again in
            // addition to the one given to the service constructor.
            mRContext = this.MRService.GetAllMachiningRecordContext(mindex);
            if (mRContext == null)
                return HttpNotFound();

            return View(mRContext);
        }
        #endregion
    }
}
