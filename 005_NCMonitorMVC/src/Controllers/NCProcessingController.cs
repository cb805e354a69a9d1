/*
 * Serves the machining-record page for one machine. A machine id of -1 hands the same conditions
 * to the multi-machine controller. Otherwise a MachiningRecordService, built from the machine,
 * date range and span time, supplies the model, and a cycle-time display type goes to the view. A
 * second action sends the user to the condition page, with flags for the fields it should offer.
 */
using NCMonitorMVC.Filters;
using NCMonitorMVC.Models;
using NCMonitorMVC.Services;
using System.Web.Mvc;
using NCMonitorMVC.Resources;

namespace NCMonitorMVC.Controllers {
    public class NCProcessingController : Controller {

        private MachiningRecordService MRService;

        /// <summary>
        /// NC加工記録データの絞り込み・表示
        /// PageCondition属性で、前画面から絞り込み条件(ToDateTime,FromDateTime)を受け取る
        /// </summary>
        /// <returns></returns>
        [PageCondition]
        public ActionResult Index(PageConditionItem PageItem) {
            // -1 selects the multi-machine view, and PageItem's properties go along as route
            // values.
            if (PageItem.MachineId == -1) {
                return RedirectToAction("Index", "PluralNCProcessing", PageItem);
            }

            MRService = new MachiningRecordService(
                id: PageItem.MachineId,
                Start: PageItem.StartDateTime,
                End: PageItem.EndDateTime,
                Span: PageItem.SpanTime
                );

            var model = MRService.GetMachiningRecordContext();   //絞り込み結果取得

            //取得結果0件なら404
            if (model == null) {
                return HttpNotFound();
            }

            // Defaults to 1, and only a positive setting replaces it, so 0 or a negative value
            // still gives 1.
            int FixedCycleTimeDispType = 1;
            int DispType = MRService.GetDisplayCycleTimeType();
            if (DispType > 0) {
                FixedCycleTimeDispType = DispType;
            }
            ViewBag.CycleTimeType = FixedCycleTimeDispType;

            //Viewに加工記録Contextを渡す
            return View(model);
        }

        public ActionResult JumpToPageConditionPage() {
            return RedirectToAction("Index", "PageCondition", new {
                PageTitle = SharedString.TitleNCProcessing,
                PageName = "NCProcessing",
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
