/*
 * Filter of the report and data-entry actions ([PageCondition]): fills their PageItem argument with
 * the conditions that PageConditionController.Update stored in TempData, and keeps them for the
 * next page of the same report. Without them it sends the user to the controller's
 * JumpToPageConditionPage, the condition page for that report.
 */
using System;
using System.Web.Mvc;
using NCMonitorMVC.Models;

namespace NCMonitorMVC.Filters
{
    public class PageConditionAttribute : ActionFilterAttribute
    {
        private static readonly string[] Keys = { "MachineId", "StartDateTime", "EndDateTime", "SpanTime", "Group1Name", "Group2Name" };

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            TempDataDictionary tempData = filterContext.Controller.TempData;
            if (tempData["MachineId"] == null || tempData["StartDateTime"] == null
                || tempData["EndDateTime"] == null || tempData["SpanTime"] == null)
            {
                var jump = filterContext.Controller.GetType().GetMethod("JumpToPageConditionPage", Type.EmptyTypes);
                filterContext.Result = (ActionResult)jump.Invoke(filterContext.Controller, null);
                return;
            }

            PageConditionItem item = new PageConditionItem();
            item.MachineId = (int)tempData["MachineId"];
            item.StartDateTime = (DateTimeOffset)tempData["StartDateTime"];
            item.EndDateTime = (DateTimeOffset)tempData["EndDateTime"];
            item.SpanTime = (TimeSpan)tempData["SpanTime"];
            item.Group1Name = tempData["Group1Name"] as string;
            item.Group2Name = tempData["Group2Name"] as string;
            foreach (string key in Keys)
            {
                tempData.Keep(key);
            }
            filterContext.ActionParameters["PageItem"] = item;
        }
    }
}
