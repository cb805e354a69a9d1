/*
 * Maps one machine's work-plan table workplans_N (mworkingDBContext sets N) for Entity Framework:
 * the plan period, target count, five reserve texts, the program name and comment, and the planned
 * cycle time, running rate and setup time, each nullable.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NCMonitorMVC.Models
{
    //
    // schema : public 
    // table  : workplans_1
    //
    [Table("public.workplans_1")]
    public class workplan
    {
        [Key]
        [Column("_sno")]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int C_sno { set; get; }
        [Column("_periods")]
        public DateTimeOffset C_periods { set; get; }
        [Column("_periode")]
        public DateTimeOffset C_periode { set; get; }
        [Column("_target")]
        public int C_target { set; get; }
        [Column("_reserve1")]
        public string C_reserve1 { set; get; }
        [Column("_reserve2")]
        public string C_reserve2 { set; get; }
        [Column("_reserve3")]
        public string C_reserve3 { set; get; }
        [Column("_reserve4")]
        public string C_reserve4 { set; get; }
        [Column("_reserve5")]
        public string C_reserve5 { set; get; }
        [Column("_progname1")]
        public string C_ProgName1 { set; get; }
        [Column("_progcommennt1")]
        public string C_ProgCommennt1 { set; get; }
        [Column("_plancycletime")]
        public TimeSpan? C_PlanCycletime { set; get; }
        [Column("_planrunningrate")]
        public double? C_PlanRunningRate { set; get; }
        [Column("_plansetuptime")]
        public TimeSpan? C_PlanSetuptime { set; get; }
    }
}
