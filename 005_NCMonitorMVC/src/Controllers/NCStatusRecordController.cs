/*
 * Serves the status-record page for one machine. A machine id of -1 redirects to the multi-machine
 * controller; otherwise an NCStatusRecordService, built from the machine and date range, yields
 * the context passed to the view. A page setting decides whether the view also receives the
 * conditions in ViewBag. The second action opens the condition page without the span-time field.
 */
using NCMonitorMVC.Filters;
using NCMonitorMVC.Models;
using NCMonitorMVC.Services;
using System;
using System.Web.Mvc;
using NCMonitorMVC.Resources;

namespace NCMonitorMVC.Controllers {
    public class NCStatusRecordController : Controller {
        //デイスケジュール表示リンク表示フラグ
        private int VisDayView = 0;

        /// <summary>
        /// NC状態記録データの絞り込み・表示
        /// PageCondition属性で、前画面から絞り込み条件(ToDateTime,FromDateTime)を受け取る
        /// </summary>
        /// <returns></returns>
        [PageCondition]
        public ActionResult Index(PageConditionItem PageItem) {

            if (PageItem.MachineId == -1) {
                return RedirectToAction("Index", "PluralNCStatusRecord", PageItem);
            }

            //NC状態記録取得クラスService
            NCStatusRecordService SRService = new NCStatusRecordService(
                id: PageItem.MachineId,
                Start: PageItem.StartDateTime,
                End: PageItem.EndDateTime
                );

            //絞り込み結果取得
            NCStatusRecordContext TimeLogContext = SRService.GetStatusRecord(false);
            PageSettingService pageService = new PageSettingService();

            // Only 0 and 1 are taken, so any other setting leaves VisDayView at its field default
            // of 0 and the link stays hidden.
            int index = pageService.GetItemSetting("NCStatusRecVisDayViewLink", 0);         //NC状態記録画面デイスケジュール表示リンク表示
            if (index == 0 || index == 1) {
                VisDayView = index;
            }

            // With VisDayView 1 the view gets the original conditions in ViewBag.Pageitem; with 0
            // it gets nothing there.
            if (VisDayView == 1) {
                ViewBag.Pageitem = PageItem;
            }

            return View(TimeLogContext);
        }

        public ActionResult JumpToPageConditionPage() {
            return RedirectToAction("Index", "PageCondition", new {
                PageTitle = SharedString.TitleNCStatusRecord,
                PageName = "NCStatusRecord",
                ActionName = "Index",
                BMachineGroup = true,
                BMachineName = true,
                BDateTime = true,
                BSpanTime = false,
                BDownload = false,
                BMultiMachine = true
            });
        }
    }
}
