/*
 * Maps one holiday calendar of the mholiday database (mholidayDBContext names the table after
 * registermcn._holidatname) for Entity Framework: one row per holiday date.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NCMonitorMVC.Models
{
    //
    // schema : public 
    // table  : holiday
    //
    [Table("public.holiday")]
    public class holiday
    {
        [Key]
        [Column("_sno")]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int C_sno { set; get; }
        [Column("_holiday")]
        public DateTime C_holiday { set; get; }
    }
}
