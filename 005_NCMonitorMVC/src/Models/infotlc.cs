/*
 * Maps one machine's tool-life table infotlc_N (mstatusDBContext sets N) for Entity Framework: one
 * row per tool or tool group with its presets, counters and notice values (times in 1/100 s). The
 * key is the type, back flag, path, number, id number and group together.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NCMonitorMVC.Models
{
    //
    // schema : public 
    // table  : infotlc_0
    //
    [Table("public.infotlc_0")]
    public class infotlc
    {
        [Key]
        [Column("_type", Order = 0)]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public short C_type { set; get; }
        [Key]
        [Column("_back", Order = 1)]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public short C_back { set; get; }
        [Column("_stscntr")]
        public short C_stscntr { set; get; }
        [Key]
        [Column("_pathno", Order = 2)]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public short C_pathno { set; get; }
        [Column("_stsnotice")]
        public short C_stsnotice { set; get; }
        [Column("_usetool")]
        public short C_usetool { set; get; }
        [Column("_fco")]
        public short C_fco { set; get; }
        [Key]
        [Column("_no", Order = 3)]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int C_no { set; get; }
        [Key]
        [Column("_idno", Order = 4)]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int C_idno { set; get; }
        [Column("_preset")]
        public int C_preset { set; get; }
        [Column("_count")]
        public int C_count { set; get; }
        [Column("_presettime")]
        public int C_presettime { set; get; }
        [Column("_counttime")]
        public int C_counttime { set; get; }
        [Column("_timepercycle")]
        public int C_timepercycle { set; get; }
        [Column("_notice")]
        public int C_notice { set; get; }
        [Column("_numpercycle")]
        public int C_numpercycle { set; get; }
        [Key]
        [Column("_groupno", Order = 5)]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int C_groupno { set; get; }
        [Column("_toolinf")]
        public int C_toolinf { set; get; }
    }
}
