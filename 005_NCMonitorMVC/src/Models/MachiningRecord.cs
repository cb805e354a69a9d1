/*
 * One row of the machining record: a machine's results for one period (Start_time to End_time)
 * and the totals up to its end, with the program that was running at its start.
 */
using System;

namespace NCMonitorMVC.Models
{
    public class MachiningRecord
    {
        public int machine_id { set; get; }
        public string machine_name { set; get; }
        public string machine_group { set; get; }
        public string machine_group2 { set; get; }
        public string work_name { set; get; }
        public DateTimeOffset Start_time { set; get; }
        public DateTimeOffset End_time { set; get; }
        public MachiningResult CurrentResult { set; get; }
        public MachiningResult TotalResult { set; get; }
    }

    /// <summary>
    /// One setting change (setrecord_N joined to chgtmrecord_N): its time, preset and programs.
    /// </summary>
    public class SettingChangeInfo
    {
        public int Sno { set; get; }
        public DateTimeOffset RecTime { set; get; }
        public int? Preset { set; get; }
        public string ProgName1 { set; get; }
        public string ProgName2 { set; get; }
        public string ProgName3 { set; get; }
        public string ProgComment1 { set; get; }
        public string ProgComment2 { set; get; }
        public string ProgComment3 { set; get; }
    }
}
