/*
 * Flat holder for one alarm occurrence: C_sno, alarm identifier and message, date, period length,
 * and the machine's id and name. It has no logic.
 */
using System;
using System.Web;

namespace NCMonitorMVC.Models
{
    public class NCAlertTmpStatus
    {
        public int C_sno { get; set; }

        public string C_almident { get; set; }
        
        public string C_almmsg { get; set; }


        public DateTime C_date { get; set; }

        /// <summary>
        /// 期間
        /// </summary>
        public TimeSpan C_period { get; set; }
 
        public int C_machine_id { get; set; }

        public string C_machine_name { get; set; }

    }//cl NCAlertTmpStatus

}
