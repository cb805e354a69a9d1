/*
 * Maps the mworking worktime table for Entity Framework: each row is one span of a named work-time
 * setting (registermcn._worktname), from its start to its end time of day.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NCMonitorMVC.Models
{
    //
    // schema : public 
    // table  : worktime
    //
    [Table("public.worktime")]
    public class worktime
    {
        [Key]
        [Column("_sno")]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int C_sno { set; get; }
        [Column("_worktname")]
        public string C_worktname { set; get; }
        [Column("_starttime")]
        public TimeSpan C_starttime { set; get; }
        [Column("_endtime")]
        public TimeSpan C_endtime { set; get; }
    }
}
