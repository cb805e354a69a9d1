/*
 * Maps the public.registermcn table for Entity Framework. Each row is one registered machine with
 * its two groups, name, port number, NC maker and model, and the names of its holiday and
 * work-time settings; every string is required. MachineInfo and WorkTimeInfo carry the same kind
 * of data to the pages without a table mapping.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NCMonitorMVC.Models
{
    //
    // schema : public 
    // table  : registermcn
    //
    [Table("public.registermcn")]
    public class registermcn
    {
        /// <summary>
        /// C_sno is a plain column. The key is _id, which the caller supplies because the database
        /// does not generate it.
        /// </summary>
        [Column("_sno")]
        public int C_sno { set; get; }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Column("_id")]
        public int C_id { set; get; }

        [Column("_group")]
        [Required]
        public string C_group { set; get; }

        [Column("_group2")]
        [Required]
        public string C_group2 { set; get; }

        [Column("_name")]
        [Required]
        public string C_name { set; get; }

        [Column("_portno")]
        public int C_portno { set; get; }

        [Column("_ncmaker")]
        [Required]
        public string C_ncmaker { set; get; }

        [Column("_ncmodel")]
        [Required]
        public string C_ncmodel { set; get; }

        [Column("_holidatname")]
        [Required]
        public string C_holidatname { set; get; }

        [Column("_worktname")]
        [Required]
        public string C_worktname { set; get; }

    }

    public class MachineInfo
    {
        public int MachineId { set; get; }
        public string MachineName { set; get; }
        public string HolidayName { set; get; }
        public string WorktimeName { set; get; }
        public string Group1Name { set; get; }
        public string Group2Name { set; get; }
    }

    public class WorkTimeInfo
    {
        public int WorktmId { set; get; }
        public string Name { set; get; }
        public System.TimeSpan StartTime { set; get; }
        public System.TimeSpan EndTime { set; get; }
    }
}
