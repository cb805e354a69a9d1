/*
 * One machine's id, name and two group names as the work plans, searches and status records carry
 * them (MachineInfo holds the same data under other names).
 */
namespace NCMonitorMVC.Models
{
    public class MachineName
    {
        public int machine_id { set; get; }
        public string macine_name { set; get; }
        public string group_name { set; get; }
        public string group2_name { set; get; }
    }
}
