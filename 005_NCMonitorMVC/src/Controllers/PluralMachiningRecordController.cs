/*
 * Shows machining records for every machine over a date range, grouped by the chosen group names.
 * A request for one specific machine is redirected to the single-machine MachiningRecord page with
 * the same conditions. Otherwise PluralMachiningRecordService builds the list, and
 * MachiningRecordService's setting decides whether the page titles say median or mean cycle time.
 */
using System;
using System.Web;
using System.Web.Mvc;

using NCMonitorMVC.Filters;
using NCMonitorMVC.Models;
using NCMonitorMVC.Services;

namespace NCMonitorMVC.Controllers
{
    public class PluralMachiningRecordController : Controller
    {
        [PageCondition]
        public ActionResult Index(PageConditionItem PageItem)
        {
            
            // Any value other than -1 names one machine, which the single-machine page handles.
            if (PageItem.MachineId != -1)
            {
                // 単独での加工実績表示
                return RedirectToAction("Index", "MachiningRecord", PageItem);
            }
            
            // 日付範囲で全機種の加工実績を抽出
            var pluralMachiningRecordService = new PluralMachiningRecordService();

            // The span time and both group names go to the service with the date range.
            var ListContents = pluralMachiningRecordService
                .GetProgramMachiningRecordList(PageItem.StartDateTime, PageItem.EndDateTime, PageItem.SpanTime, PageItem.Group1Name, PageItem.Group2Name);

            // Cycle-time mode 1 is the default and selects median titles; the configured value
            // replaces it only when positive.
            int CTMode = 1;
            MachiningRecordService machiningRecordService = new MachiningRecordService();
            int TempCt = machiningRecordService.GetDisplayCycleTimeType();
            if (TempCt > 0) { CTMode = TempCt; }
            //ページタイトル出力用
            ViewBag.CTMed = "true";
            ViewBag.CTAvg = "false";
            // Only mode 2 switches the titles to mean; any other positive value keeps median.
            if (CTMode == 2)
            {
                ViewBag.CTMed = "false";
                ViewBag.CTAvg = "true";
            }
            //作業者列追加のタイトル出力用
            ViewBag.Group1Name = PageItem.Group1Name;
            // The group names let the view title the extra worker columns.
            ViewBag.Group2Name = PageItem.Group2Name;

            return View(ListContents);
        }
        /// <summary>
        /// ページ接続ミスの場合のリダイレクト処理
        /// </summary>
        /// <returns></returns>
        public ActionResult JumpToPageConditionPage()
        {
            // ページ条件選択ページへのリダイレクト条件の設定用整形データ
            var JumpControllPerm = new
            {
                PageTitle = Resources.SharedString.TitleMachiningRecord,
                PageName = "PluralMachiningRecord",
                ActionName = "Index",
                BMachineGroup = true,
                BMachineName = true,
                BDateTime = true,
                BSpanTime = false,
                Bdownload = false,
                BMultiMachine = true
            };
            // Same redirect pattern as the single-machine pages, but with the multi-machine flag
            // set.
            return RedirectToAction("Index",
                                    "PageCondition",
                                    JumpControllPerm);
        }
    }// class
}
