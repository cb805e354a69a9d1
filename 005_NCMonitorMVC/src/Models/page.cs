/*
 * Maps the public.page table as key/value rows, each tied to an id with two reserve strings, and
 * holds the filter models the pages pass around. PageConditionItem and DownloadFileItem carry a
 * chosen time range, span, machine and groups; DownloadFileItem also carries the page name and
 * flags for which conditions apply. Both copy constructors duplicate an item field by field.
 * PageConditionMenuItem feeds the condition menu: dates and times as text, source lists for the
 * combo boxes, and flags choosing which controls appear.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NCMonitorMVC.Models
{
    //
    // schema : public 
    // table  : page
    //
    [Table("public.page")]
    public class page
    {
        /// <summary>
        /// With no DatabaseGenerated option, Entity Framework treats this single int key as
        /// identity, so the database assigns C_sno on insert.
        /// </summary>
        [Key]
        [Column("_sno")]
        public int C_sno { set; get; }

        [Column("_id")]
        public int C_id { set; get; }

        /// <summary>
        /// Required makes Entity Framework validation reject a null or empty key on SaveChanges.
        /// </summary>
        [Column("_key")]
        [Required]
        public string C_key { set; get; }

        [Column("_value")]
        public int C_value { set; get; }

        [Column("_reserve1")]
        public string C_reserve1 { set; get; }

        [Column("_reserve2")]
        public string C_reserve2 { set; get; }
    }

    public class PageConditionItem
    {
        public System.DateTimeOffset StartDateTime { set; get; }
        public System.DateTimeOffset EndDateTime { set; get; }
        public System.TimeSpan SpanTime { set; get; }
        public int MachineId { set; get; }
        public string Group1Name { set; get; }
        public string Group2Name { set; get; }

        public PageConditionItem()
        {
        }
        /// <summary>
        /// Copies each member one by one. A null source throws, and a member added to the class
        /// must be added here too or the copy leaves it at its default.
        /// </summary>
        public PageConditionItem(PageConditionItem s)
        {
            this.StartDateTime = s.StartDateTime;
            this.EndDateTime = s.EndDateTime;
            this.SpanTime = s.SpanTime;
            this.MachineId = s.MachineId;
            this.Group1Name = s.Group1Name;
            this.Group2Name = s.Group2Name;
        }
    }
    public class DownloadFileItem
    {
        public string PageName { set; get; }
        public System.DateTimeOffset StartDateTime { set; get; }
        public System.DateTimeOffset EndDateTime { set; get; }
        public System.TimeSpan SpanTime { set; get; }
        public int MachineId { set; get; }
        public string Group1Name { set; get; }
        public string Group2Name { set; get; }
        public bool BDate { set; get; }
        public bool BSpanTime { set; get; }
        public bool BMachineName { set; get; }
        public bool BGroupName { set; get; }
        public bool BMultiMachine { set; get; }

        public DownloadFileItem()
        {
        }
        /// <summary>
        /// The same member-by-member copy as PageConditionItem, plus the page name and the five
        /// flags.
        /// </summary>
        public DownloadFileItem(DownloadFileItem s)
        {
            this.PageName = s.PageName;
            this.StartDateTime = s.StartDateTime;
            this.EndDateTime = s.EndDateTime;
            this.SpanTime = s.SpanTime;
            this.MachineId = s.MachineId;
            this.Group1Name = s.Group1Name;
            this.Group2Name = s.Group2Name;

            this.BDate = s.BDate;
            this.BSpanTime = s.BSpanTime;
            this.BMachineName = s.BMachineName;
            this.BGroupName = s.BGroupName;
            this.BMultiMachine = s.BMultiMachine;
        }
    }

    public class PageConditionMenuItem
    {
        public string StartDate { set; get; }
        public string StartTime { set; get; }
        public string EndDate { set; get; }
        public string EndTime { set; get; }

        /// <summary>
        /// SpanTime is a plain int here, while PageConditionItem uses a TimeSpan; converting
        /// between them is left to callers.
        /// </summary>
        public int SpanTime { set; get; }
        public int MachineID { set; get; }
        public string Group1Name { set; get; }
        public string Group2Name { set; get; }

        // combobox用データ
        public System.Collections.Generic.List<MachineName> MachineInfoList { set; get; }
        public System.Collections.Generic.List<string> Group1NameList { set; get; }
        public System.Collections.Generic.List<string> Group2NameList { set; get; }

        public string MachineName { set; get; }

        // ページコントロール表示用
        public bool BDate { set; get; }
        public bool BSpanTime { set; get; }
        public bool BMachineName { set; get; }
        public bool BGroupName { set; get; }
        /// <summary>
        /// BDownload and BTime exist only in this menu model; DownloadFileItem carries the other
        /// five flags.
        /// </summary>
        public bool BDownload { set; get; }
        public bool BMultiMachine { set; get; }
        public bool BTime { set; get; }

        public string PageName { set; get; }
        public string ActionName { set; get; }
        public string PageTitle { set; get; }

        public PageConditionMenuItem()
        {

        }
    }
}
