/*
 * Maps one machine's chgtmrecord_N table (mrecordDBContext sets N) for Entity Framework: the time
 * of each change, which the other record tables join through _chgtmsno.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NCMonitorMVC.Models
{
    //
    // schema : public 
    // table  : chgtmrecord_1
    //
    [Table("public.chgtmrecord_1")]
    public class chgtmrecord_1
    {
        [Key]
        [Column("_sno")]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int C_sno { set; get; }
        [Column("_time")]
        public DateTimeOffset C_time { set; get; }
    }
}
