/*
 * Maps the msetting itemname table for Entity Framework: the display names of a page's items, in
 * Japanese, English and two other languages, with the default value and three reserve texts.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NCMonitorMVC.Models
{
    //
    // schema : public 
    // table  : itemname
    //
    [Table("public.itemname")]
    public class itemname
    {
        [Key]
        [Column("_sno")]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int C_sno { set; get; }
        [Column("_page_name")]
        public string C_page_name { set; get; }
        [Column("_item_name")]
        public string C_item_name { set; get; }
        [Column("_item_value_jp")]
        public string C_item_value_jp { set; get; }
        [Column("_item_value_en")]
        public string C_item_value_en { set; get; }
        [Column("_item_value_1")]
        public string C_item_value_1 { set; get; }
        [Column("_item_value_2")]
        public string C_item_value_2 { set; get; }
        [Column("_default_value")]
        public string C_default_value { set; get; }
        [Column("_reserve1")]
        public string C_reserve1 { set; get; }
        [Column("_reserve2")]
        public string C_reserve2 { set; get; }
        [Column("_reserve3")]
        public string C_reserve3 { set; get; }
    }
}
