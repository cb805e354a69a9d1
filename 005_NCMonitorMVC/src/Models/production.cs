/*
 * Entity for one production log row in the single production table shared by every operation
 * number. It holds an id, a timestamp with offset, nullable defective and production counts, and
 * ten free-text reserve columns.
 */
using System;
using System.Web;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NCMonitorMVC.Models
{
    [Table("public.production")]
    public class production
    {
        /// <summary>
        /// This is an identity key: EF leaves C_sno out of inserts and reads back the value the
        /// database assigns.
        /// </summary>
        [Key]
        [Column("_sno")]
        [DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity)]
        public int C_sno { get; set; }

        [Column("_id")]
        public int C_id { get; set; }

        [Column("_time")]
        public DateTimeOffset C_time { get; set; }

        /// <summary>
        /// The count is nullable, so a row without a count stores null. The #,0 format shows 1234
        /// as 1,234 and shows null as empty text.
        /// </summary>
        [Column("_defective_count")]
        [DisplayFormat(DataFormatString = "{0:#,0}", ApplyFormatInEditMode = false)]
        public int? C_defective_count { get; set; }

        [Column("_production_count")]
        [DisplayFormat(DataFormatString = "{0:#,0}", ApplyFormatInEditMode = false)]
        public int? C_production_count { get; set; }

        [Column("_reserve1")]
        public string C_reserve1 { get; set; }

        [Column("_reserve2")]
        public string C_reserve2 { get; set; }

        [Column("_reserve3")]
        public string C_reserve3 { get; set; }

        [Column("_reserve4")]
        public string C_reserve4 { get; set; }

        [Column("_reserve5")]
        public string C_reserve5 { get; set; }

        [Column("_reserve6")]
        public string C_reserve6 { get; set; }

        [Column("_reserve7")]
        public string C_reserve7{ get; set; }

        [Column("_reserve8")]
        public string C_reserve8 { get; set; }

        [Column("_reserve9")]
        public string C_reserve9 { get; set; }

        [Column("_reserve10")]
        public string C_reserve10 { get; set; }
    }
}
