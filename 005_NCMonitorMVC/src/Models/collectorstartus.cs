/*
 * Maps the mstatus collectorstatus table for Entity Framework: the time of the collector's last
 * report, which NCStatuListService compares with the current time.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NCMonitorMVC.Models
{
    //
    // schema : public 
    // table  : collectorstatus
    //
    [Table("public.collectorstatus")]
    public class collectorstartus
    {
        [Key]
        [Column("_time")]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public DateTimeOffset C_time { set; get; }
    }
}
