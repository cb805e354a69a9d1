/*
 * Maps one machine's cntrecord_N table (mrecordDBContext sets N) for Entity Framework: the counter,
 * cycle time, preset and running time at each count change.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NCMonitorMVC.Models
{
    //
    // schema : public 
    // table  : cntrecord_1
    //
    [Table("public.cntrecord_1")]
    public class cntrecord_1
    {
        [Key]
        [Column("_chgtmsno")]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int C_chgtmsno { set; get; }
        [Column("_count")]
        public int C_count { set; get; }
        [Column("_cycletime")]
        public TimeSpan C_cycletime { set; get; }
        [Column("_preset")]
        public int? C_preset { set; get; }
        [Column("_runningtime")]
        public TimeSpan? C_runningtime { set; get; }
    }
}
