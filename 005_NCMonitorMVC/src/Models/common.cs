/*
 * Maps the msetting common table for Entity Framework. No page reads its columns; only its key is
 * mapped.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NCMonitorMVC.Models
{
    //
    // schema : public 
    // table  : common
    //
    [Table("public.common")]
    public class common
    {
        [Key]
        [Column("_sno")]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int C_sno { set; get; }
    }
}
