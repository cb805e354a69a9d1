/*
 * Maps one machine's stsrecord_N table (mrecordDBContext sets N) for Entity Framework: the status
 * and control mode from each change on, with the running time up to it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NCMonitorMVC.Models
{
    //
    // schema : public 
    // table  : stsrecord_1
    //
    [Table("public.stsrecord_1")]
    public class stsrecord_1
    {
        [Key]
        [Column("_chgtmsno")]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int C_chgtmsno { set; get; }
        [Column("_status")]
        public short C_status { set; get; }
        [Column("_ctrlmode")]
        public short C_ctrlmode { set; get; }
        [Column("_runningtime")]
        public TimeSpan C_runningtime { set; get; }
    }
}
