/*
 * Maps the mstatus alarm table for Entity Framework: one row per machine (_id) with 3 paths x 5
 * alarm slots, each a number, prefix and message.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NCMonitorMVC.Models
{
    //
    // schema : public 
    // table  : alarm
    //
    [Table("public.alarm")]
    public class alarm
    {
        /// <summary>
        /// _id is the machine id and the key, one row per machine; DatabaseGeneratedOption.None
        /// tells Entity Framework that the database does not create it, so an inserted row must
        /// already carry the id set in C_id.
        /// </summary>
        [Key]
        [Column("_id")]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int C_id { set; get; }
        /// <summary>
        /// Each alarm slot is three columns named _almp, then the path (1 to 3), then the field,
        /// then the slot (1 to 5), which gives 45 properties after the key; this one is path 1,
        /// slot 1.
        /// </summary>
        [Column("_almp1no1")]
        public int? C_almp1no1 { set; get; }
        [Column("_almp1prefix1")]
        public string C_almp1prefix1 { set; get; }
        /// <summary>
        /// No attribute limits the prefix or message strings, so they can hold null or text of any
        /// length.
        /// </summary>
        [Column("_almp1msg1")]
        public string C_almp1msg1 { set; get; }
        /// <summary>
        /// The numbers are int? while the key is int, so a null number column loads as null rather
        /// than 0, and code reading a slot has to handle that.
        /// </summary>
        [Column("_almp1no2")]
        public int? C_almp1no2 { set; get; }
        [Column("_almp1prefix2")]
        public string C_almp1prefix2 { set; get; }
        [Column("_almp1msg2")]
        public string C_almp1msg2 { set; get; }
        [Column("_almp1no3")]
        public int? C_almp1no3 { set; get; }
        [Column("_almp1prefix3")]
        public string C_almp1prefix3 { set; get; }
        [Column("_almp1msg3")]
        public string C_almp1msg3 { set; get; }
        [Column("_almp1no4")]
        public int? C_almp1no4 { set; get; }
        [Column("_almp1prefix4")]
        public string C_almp1prefix4 { set; get; }
        [Column("_almp1msg4")]
        public string C_almp1msg4 { set; get; }
        [Column("_almp1no5")]
        public int? C_almp1no5 { set; get; }
        [Column("_almp1prefix5")]
        public string C_almp1prefix5 { set; get; }
        [Column("_almp1msg5")]
        public string C_almp1msg5 { set; get; }
        /// <summary>
        /// Path 2 repeats path 1's five slots under the _almp2 prefix; each property name is its
        /// column name with C in front.
        /// </summary>
        [Column("_almp2no1")]
        public int? C_almp2no1 { set; get; }
        [Column("_almp2prefix1")]
        public string C_almp2prefix1 { set; get; }
        [Column("_almp2msg1")]
        public string C_almp2msg1 { set; get; }
        [Column("_almp2no2")]
        public int? C_almp2no2 { set; get; }
        [Column("_almp2prefix2")]
        public string C_almp2prefix2 { set; get; }
        [Column("_almp2msg2")]
        public string C_almp2msg2 { set; get; }
        [Column("_almp2no3")]
        public int? C_almp2no3 { set; get; }
        [Column("_almp2prefix3")]
        public string C_almp2prefix3 { set; get; }
        [Column("_almp2msg3")]
        public string C_almp2msg3 { set; get; }
        [Column("_almp2no4")]
        public int? C_almp2no4 { set; get; }
        [Column("_almp2prefix4")]
        public string C_almp2prefix4 { set; get; }
        [Column("_almp2msg4")]
        public string C_almp2msg4 { set; get; }
        [Column("_almp2no5")]
        public int? C_almp2no5 { set; get; }
        [Column("_almp2prefix5")]
        public string C_almp2prefix5 { set; get; }
        [Column("_almp2msg5")]
        public string C_almp2msg5 { set; get; }
        /// <summary>
        /// Path 3 has the same layout; a slot or path added here needs the matching three columns
        /// in the table, or queries on this entity fail.
        /// </summary>
        [Column("_almp3no1")]
        public int? C_almp3no1 { set; get; }
        [Column("_almp3prefix1")]
        public string C_almp3prefix1 { set; get; }
        [Column("_almp3msg1")]
        public string C_almp3msg1 { set; get; }
        [Column("_almp3no2")]
        public int? C_almp3no2 { set; get; }
        [Column("_almp3prefix2")]
        public string C_almp3prefix2 { set; get; }
        [Column("_almp3msg2")]
        public string C_almp3msg2 { set; get; }
        [Column("_almp3no3")]
        public int? C_almp3no3 { set; get; }
        [Column("_almp3prefix3")]
        public string C_almp3prefix3 { set; get; }
        [Column("_almp3msg3")]
        public string C_almp3msg3 { set; get; }
        [Column("_almp3no4")]
        public int? C_almp3no4 { set; get; }
        [Column("_almp3prefix4")]
        public string C_almp3prefix4 { set; get; }
        [Column("_almp3msg4")]
        public string C_almp3msg4 { set; get; }
        [Column("_almp3no5")]
        public int? C_almp3no5 { set; get; }
        [Column("_almp3prefix5")]
        public string C_almp3prefix5 { set; get; }
        /// <summary>
        /// This is the last mapped column, path 3 slot 5; columns of the table that are not mapped
        /// here are not loaded.
        /// </summary>
        [Column("_almp3msg5")]
        public string C_almp3msg5 { set; get; }
    }
}
