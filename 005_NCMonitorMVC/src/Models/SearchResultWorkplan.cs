/*
 * One work plan found by the search page, as JSON for its result table: the period as text and
 * ticks, the machine, the plan's values and the query strings of its create and edit links.
 */
using System;

namespace NCMonitorMVC.Models
{
    public class SearchResultWorkplan
    {
        public string StartDateStr { set; get; }
        public string EndDateStr { set; get; }
        public long StartDateTicks { set; get; }
        public long EndDateTicks { set; get; }
        public int MachineId { set; get; }
        public string MachineName { set; get; }
        public string MachineGroup1 { set; get; }
        public string MachineGroup2 { set; get; }
        public int Target { set; get; }
        public string ProgramName { set; get; }
        public string ProgramComment { set; get; }
        public string Reserve1 { set; get; }
        public string Reserve2 { set; get; }
        public string Reserve3 { set; get; }
        public string Reserve4 { set; get; }
        public string Reserve5 { set; get; }
        public TimeSpan PlanCycletime { set; get; }
        public double PlanRunningRate { set; get; }
        public TimeSpan PlanSetuptime { set; get; }
        public string CreatePlanQuery { set; get; }
        public string EditPlanQuery { set; get; }
    }
}
