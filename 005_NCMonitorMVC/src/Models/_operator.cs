/*
 * Maps the public.operator table for Entity Framework: one row keyed by _id holds five operator
 * message slots, each a nullable short number with its text.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NCMonitorMVC.Models
{
    //
    // schema : public 
    // table  : operator
    //
    [Table("public.operator")]
    public class _operator
    {
        /// <summary>
        /// The database does not generate this key, so C_id must be set before insert. Two rows
        /// with the same id conflict on save.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Column("_id")]
        public int C_id { get; set; }

        [Column("_oprmno1")]
        public short? C_oprmno1 { set; get; }
        [Column("_oprmsg1")]
        public string C_oprmsg1 { set; get; }
        [Column("_oprmno2")]
        public short? C_oprmno2 { set; get; }
        [Column("_oprmsg2")]
        public string C_oprmsg2 { set; get; }
        [Column("_oprmno3")]
        public short? C_oprmno3 { set; get; }
        [Column("_oprmsg3")]
        public string C_oprmsg3 { set; get; }
        [Column("_oprmno4")]
        public short? C_oprmno4 { set; get; }
        [Column("_oprmsg4")]
        public string C_oprmsg4 { set; get; }
        [Column("_oprmno5")]
        public short? C_oprmno5 { set; get; }
        [Column("_oprmsg5")]
        public string C_oprmsg5 { set; get; }

    }
}
