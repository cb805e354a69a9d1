/*
 * Entity for one operation log row: a key, an id, a timestamp with offset and fifteen free-text
 * user data columns, each mapped to an underscore-prefixed column. The Table attribute names
 * operation_1, but the fluent ToTable in muserinputDBContext replaces it with operation_ plus its
 * number, because fluent mappings take precedence over attributes.
 */
using System;
using System.Web;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NCMonitorMVC.Models
{
    [Table("public.operation_1")]
    public class operation
    {
        /// <summary>
        /// This is a single int key with no DatabaseGenerated option, so EF's convention treats it
        /// as a database-generated identity.
        /// </summary>
        [Key]
        [Column("_sno")]
        public int C_sno { get; set; }

        [Column("_id")]
        public int C_id { get; set; }

        [Column("_time")]
        public DateTimeOffset C_time { get; set; }

        /// <summary>
        /// All fifteen columns are strings with no length or type limit here, so any typed value is
        /// stored as text.
        /// </summary>
        [Column("_user_data1")]
        public string C_user_data1 { get; set; }

        [Column("_user_data2")]
        public string C_user_data2 { get; set; }

        [Column("_user_data3")]
        public string C_user_data3 { get; set; }

        [Column("_user_data4")]
        public string C_user_data4 { get; set; }

        [Column("_user_data5")]
        public string C_user_data5 { get; set; }

        [Column("_user_data6")]
        public string C_user_data6 { get; set; }

        [Column("_user_data7")]
        public string C_user_data7 { get; set; }

        [Column("_user_data8")]
        public string C_user_data8 { get; set; }

        [Column("_user_data9")]
        public string C_user_data9 { get; set; }

        [Column("_user_data10")]
        public string C_user_data10 { get; set; }

        [Column("_user_data11")]
        public string C_user_data11 { get; set; }

        [Column("_user_data12")]
        public string C_user_data12 { get; set; }

        [Column("_user_data13")]
        public string C_user_data13 { get; set; }

        [Column("_user_data14")]
        public string C_user_data14 { get; set; }

        [Column("_user_data15")]
        public string C_user_data15 { get; set; }
    }
}
