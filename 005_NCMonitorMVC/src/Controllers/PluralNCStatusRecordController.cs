/*
 * Shows the status record of every machine over a date range, narrowed by the chosen group names.
 * A request for one specific machine is redirected to the single-machine NCStatusRecord page with
 * the same conditions. Otherwise PluralNCStatusRecordService gives one context per machine, which
 * the view shows as the time and share of each status.
 */
using NCMonitorMVC.Filters;
using NCMonitorMVC.Models;
using NCMonitorMVC.Services;
using System.Web.Mvc;
using NCMonitorMVC.Resources;

namespace NCMonitorMVC.Controllers {
    public class PluralNCStatusRecordController : Controller {

        /// <summary>
        /// 全機NC状態記録データの絞り込み・表示
        /// PageCondition属性で、前画面から絞り込み条件を受け取る
        /// </summary>
        [PageCondition]
        public ActionResult Index(PageConditionItem PageItem) {
            // Any value other than -1 names one machine, which the single-machine page handles.
            if (PageItem.MachineId != -1) {
                return RedirectToAction("Index", "NCStatusRecord", PageItem);
            }

            var pluralNCStatusRecordService = new PluralNCStatusRecordService();
            var model = pluralNCStatusRecordService.GetNCStatusRecordList(
                PageItem.StartDateTime, PageItem.EndDateTime, PageItem.Group1Name, PageItem.Group2Name);
            ViewBag.Group1Name = PageItem.Group1Name;
            ViewBag.Group2Name = PageItem.Group2Name;

            return View(model);
        }

        public ActionResult JumpToPageConditionPage() {
            return RedirectToAction("Index", "PageCondition", new {
                PageTitle = SharedString.TitleNCStatusRecord,
                PageName = "PluralNCStatusRecord",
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
