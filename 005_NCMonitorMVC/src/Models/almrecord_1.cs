/*
 * Maps one machine's almrecord_N table (mrecordDBContext sets N) for Entity Framework: each alarm
 * raised at a change, with its number, path, prefix and message.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NCMonitorMVC.Models
{
    //
    // schema : public 
    // table  : almrecord_1
    //
    [Table("public.almrecord_1")]
    public class almrecord_1
    {
        [Key]
        [Column("_sno")]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int C_sno { set; get; }
        [Column("_chgtmsno")]
        public int C_chgtmsno { set; get; }
        [Column("_almno")]
        public int C_almno { set; get; }
        [Column("_pathno")]
        public short C_pathno { set; get; }
        [Column("_almprefix")]
        public string C_almprefix { set; get; }
        [Column("_almmsg")]
        public string C_almmsg { set; get; }
    }
}
