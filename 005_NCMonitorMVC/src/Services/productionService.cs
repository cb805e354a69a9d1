/*
 * Loads production rows for a time window into a per-instance cache and sums defective counts per
 * machine from that cache. GetProductionDBdata must run before GetDefectiveCount. It first calls
 * CheckDBColumn, which adds the reserve text columns to the production table when a probe query
 * fails with code 42703. It then replaces the cache only when the requested window is not already
 * covered.
 */
using NCMonitorMVC.Controllers;
using NCMonitorMVC.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Web.Hosting;

namespace NCMonitorMVC.Services
{
     public class productionService
    {
        private muserinputDBContext db = new muserinputDBContext();

        private DateTimeOffset DataStartTime;
        private DateTimeOffset DataEndTime;
        private List<production> ProductionList;

        /// <summary>
        /// Returns -1 only when handling the probe's exception throws, for example when that
        /// exception has no inner exception or the ALTER fails. A probe failure with any other code
        /// still returns 1.
        /// </summary>
        public int CheckDBColumn()
        {
            try
            {
                // The probe reads the table through the mapped entity, so a mapped column missing
                // in the database makes it throw. The count itself is discarded.
                var q = db.productions.OrderBy(m => m.C_time).Where(m => m.C_sno < 0).Count();
            }
            catch (Exception e)
            {
                try
                {
                    var data = e.InnerException.Data;
                    var errNo = data.Contains("SqlState") && data["SqlState"].ToString() == "42703";
                    if (errNo)
                    {
                        string qstr = "ALTER TABLE public.production " +
                            "ADD _reserve3 text, " +
                            "ADD _reserve4 text,  " +
                            "ADD _reserve5 text,  " +
                            "ADD _reserve6 text,  " +
                            "ADD _reserve7 text,  " +
                            "ADD _reserve8 text,  " +
                            "ADD _reserve9 text,  " +
                            "ADD _reserve10 text; ";

                        db.Database.ExecuteSqlCommand(qstr);
                    }
                }
                catch (Exception e2)
                {
                    return -1;
                }
            }

            return 1;
        }
        public int GetProductionDBdata(DateTimeOffset Start, DateTimeOffset End)
        {
            // The cached list is reused when one exists and its window covers [Start, End]. For
            // example, a cached window of the 1st to the 31st answers a request for the 5th to the
            // 6th without a query.
            if (ProductionList != null && DataStartTime <= Start && DataEndTime >= End)
                return 1;

            int ret = CheckDBColumn();
            if(ret<0) return ret;

            List<production> ProdDataList = null;

            try
            {
                ProdDataList = new muserinputDBContext().productions.OrderBy(m => m.C_time).Where(
                    m => m.C_time >= Start && m.C_time <= End).ToList();
            }
            catch(Exception e)
            {
                var msg = e.InnerException != null ? e.InnerException.Message : e.Message;

                return -1;
            }

            ProductionList = ProdDataList;
            DataStartTime = Start;
            DataEndTime = End;

            return 1;
        }

        public int GetDefectiveCount(int MachineId, DateTimeOffset Start, DateTimeOffset End)
        {
            if (ProductionList == null)
                return -1;

            int DefectiveCount;

            try
            {
                // Both window bounds are inclusive, and only rows already in the cache are
                // counted. Sum over nullable counts skips nulls and gives 0 for no rows. An
                // overflow throws and yields -1.
                DefectiveCount = ProductionList.Where(x => x.C_id == MachineId && x.C_time >= Start && x.C_time <= End).Select(x => x.C_defective_count).Sum().Value;

            }
            catch
            {
                return -1;
            }

            return DefectiveCount;
        }
    }

}
