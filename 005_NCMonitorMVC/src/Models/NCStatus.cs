/*
 * Carries one machine's live row for the monitor: its groups and name, status code, two pairs of
 * count and preset, and cycle, completion and remaining times. It also holds plan progress figures
 * and power use. Init sets the nullable counts, presets and plans and the rates to -1, and the
 * progress differences to -9999999, values that cannot be mistaken for a real zero; members it
 * leaves alone keep their defaults. NCStatusData pairs a status with three time stamps.
 * NCStatusUpdateFlag holds six int flags that start at zero.
 */
namespace NCMonitorMVC.Models
{
    public class NCStatus
    {
        public int info_sno { get; set; }
        public int machine_id { get; set; }
        public string C_group { get; set; }

        public string C_group2 { get; set; }

        public string C_name { get; set; }
        public short C_status { get; set; }
        public short C_onestop { get; set; }
        public int C_mcount { get; set; }
        public int? C_preset { set; get; }
        public int? C_count { set; get; }
        public int? C_preset2 { set; get; }
        public int? C_count2 { set; get; }

        /// <summary>
        /// String members start as empty rather than null, so a view can print them without a null
        /// check.
        /// </summary>
        public string C_cycetimeStr { get; set; } = "";

        /// <summary>
        /// Each tick value has a formatted string twin (C_cycetimeStr, C_ComplDateTimeStr,
        /// C_RemainTimeStr). Callers set both, and nothing here keeps them in step.
        /// </summary>
        public long C_cycletimeTicks { get; set; }
        public long C_ComplDateTimeTicks { get; set; }
        public long C_RemainTimeTicks { get; set; }

        public string WorkName { get; set; } = "";

        public string WorkplanReserve1 { get; set; } = "";

        public string WorkplanReserve2 { get; set; } = "";

        public string C_ComplDateTimeStr { get; set; } = "";
        public string C_RemainTimeStr { get; set; } = "";
        public int C_RemainTimeCol { get; set; }

        public int C_PlanType { get; set; }

        /// <summary>
        /// These rate, plan and count members are public fields, not properties. Entity Framework
        /// mapping and MVC model binding pass over them, so they are filled in code.
        /// </summary>
        public double C_AchievementRate;
        public double C_ProgressRate;
        public int? C_plan;
        public int C_ProgressDiff;
        public int C_Defective;
        public int C_Actual;
        public double C_AchievementRate2;
        public double C_ProgressRate2;
        public int? C_plan2;
        public int C_ProgressDiff2;
        public int C_Defective2;
        public int C_Actual2;
        public double C_PowerConsumption { get; set; }
        public string C_PowerConsumpStr { get; set; }

        public void Init()
        {
            C_preset = -1;
            C_count = -1;
            C_plan = -1;
            C_preset2 = -1;
            C_count2 = -1;
            C_plan2 = -1;

            C_RemainTimeCol = 0;

            C_AchievementRate = -1;
            C_AchievementRate2 = -1;
            C_ProgressRate = -1;
            C_ProgressRate2 = -1;
            C_ProgressDiff = -9999999;
            C_ProgressDiff2 = -9999999;
            C_PlanType = 0;

            C_Defective = 0;
            C_Defective2 = 0;
        }
    }

    public class NCStatusData
    {
        public NCStatus Status { get; set; }
        public System.DateTimeOffset Modified { get; set; }
        public System.DateTimeOffset NextReset { get; set; }
        public System.DateTimeOffset CountStart { get; set; }
    }

    public class NCStatusUpdateFlag
    {
        public int Status { get; set; }
        public int Count { get; set; }
        public int Time { get; set; }
        public int Onecycle { get; set; }
        public int Group { get; set; }
        public int CollectorErr { get; set; }

        public NCStatusUpdateFlag()
        {
            Status = 0;
            Count = 0;
            Time = 0;
            Onecycle = 0;
            Group = 0;
            CollectorErr = 0;
        }
    }
}
