/*
 * Shows the processing periods of every machine over a date range, narrowed by the chosen group
 * names. A request for one specific machine is redirected to the single-machine NCProcessing page
 * with the same conditions. Otherwise PluralMachiningRecordService builds one context per machine,
 * and the cycle-time display type goes to the view as on the single-machine page.
 */
using NCMonitorMVC.Filters;
using NCMonitorMVC.Models;
using NCMonitorMVC.Services;
using System.Web.Mvc;
using NCMonitorMVC.Resources;

namespace NCMonitorMVC.Controllers {
    public class PluralNCProcessingController : Controller {

        /// <summary>
        /// 全機NC加工記録データの絞り込み・表示
        /// PageCondition属性で、前画面から絞り込み条件を受け取る
        /// </summary>
        [PageCondition]
        public ActionResult Index(PageConditionItem PageItem) {
            // Any value other than -1 names one machine, which the single-machine page handles.
            if (PageItem.MachineId != -1) {
                return RedirectToAction("Index", "NCProcessing", PageItem);
            }

            var pluralMachiningRecordService = new PluralMachiningRecordService();
            var model = pluralMachiningRecordService.GetMachiningRecordList(
                PageItem.StartDateTime, PageItem.EndDateTime, PageItem.SpanTime, PageItem.Group1Name, PageItem.Group2Name);

            // As on the single-machine page: 1 unless the setting is positive.
            int FixedCycleTimeDispType = 1;
            int DispType = new MachiningRecordService().GetDisplayCycleTimeType();
            if (DispType > 0) {
                FixedCycleTimeDispType = DispType;
            }
            ViewBag.CycleTimeType = FixedCycleTimeDispType;
            ViewBag.Group1Name = PageItem.Group1Name;
            ViewBag.Group2Name = PageItem.Group2Name;

            return View(model);
        }

        public ActionResult JumpToPageConditionPage() {
            return RedirectToAction("Index", "PageCondition", new {
                PageTitle = SharedString.TitleNCProcessing,
                PageName = "PluralNCProcessing",
                ActionName = "Index",
                BMachineGroup = true,
                BMachineName = true,
                BDateTime = true,
                BSpanTime = true,
                BDownload = false,
                BMultiMachine = true
            });
        }
    }
}
