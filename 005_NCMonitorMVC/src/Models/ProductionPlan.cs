/*
 * A work plan as the pages handle it: the stored workplan row (wplan1), its planned cycle time,
 * running rate and setup time as non-null values (wplan2), the machine, and the times that
 * WorkPlanService calculates. CalculateType 0 means not calculated yet.
 */
using System;
using System.Collections.Generic;

namespace NCMonitorMVC.Models
{
    public class ProductionPlan
    {
        public workplan wplan1 { set; get; }
        public workplan2 wplan2 { set; get; }
        public MachineName MachineN { set; get; }
        public int CalculateType { set; get; }
        public TimeSpan ProductionTime { set; get; }
        public TimeSpan RequProductionTime { set; get; }
        public TimeSpan TotalProdcutionTime { set; get; }
    }

    public class workplan2
    {
        public TimeSpan C_PlanCycletime { set; get; }
        public double C_PlanRunningRate { set; get; }
        public TimeSpan C_PlanSetuptime { set; get; }
    }

    /// <summary>
    /// The plan numbers (workplans_N._sno) of one machine, gathered for a batch delete.
    /// </summary>
    public class WorkplanList
    {
        public int MachineId { set; get; }
        public List<int> WorkplanSno { set; get; }
    }
}
