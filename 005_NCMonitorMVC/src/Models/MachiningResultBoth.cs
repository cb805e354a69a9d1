/*
 * Plain data class cntrecordTime: C_sno, a count, cycle time and timestamp, plus a nullable
 * running time and a nullable preset. It has no logic.
 */
using System;
using System.Web;
using System.ComponentModel.DataAnnotations.Schema;

namespace NCMonitorMVC.Models
{
    public class cntrecordTime
    {
        public int C_sno { get; set; }

        public int C_count { get; set; }

        public TimeSpan C_cycletime { get; set; }

        public DateTimeOffset C_time { get; set; }

        public TimeSpan? C_runningtime { get; set; }

        public Int32? C_preset { get; set; }

    }//cl cntrecordTime
}
