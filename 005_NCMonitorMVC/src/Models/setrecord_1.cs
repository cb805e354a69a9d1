/*
 * Maps one machine's setrecord_N table (mrecordDBContext sets N) for Entity Framework: the preset and
 * the three program names and comments at each setting change.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NCMonitorMVC.Models
{
    //
    // schema : public 
    // table  : setrecord_1
    //
    [Table("public.setrecord_1")]
    public class setrecord_1
    {
        [Key]
        [Column("_chgtmsno")]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int C_chgtmsno { set; get; }
        [Column("_preset")]
        public int? C_preset { set; get; }
        [Column("_prgname1")]
        public string C_prgname1 { set; get; }
        [Column("_prgname2")]
        public string C_prgname2 { set; get; }
        [Column("_prgname3")]
        public string C_prgname3 { set; get; }
        [Column("_comment1")]
        public string C_comment1 { set; get; }
        [Column("_comment2")]
        public string C_comment2 { set; get; }
        [Column("_comment3")]
        public string C_comment3 { set; get; }
    }
}
