/*
 * Builds machining record data for each machine that matches the optional group filters, giving
 * one MachiningRecordContext per machine in registration order. Both list methods get their ids
 * from GetMachineIdList, stop after 50 machines, and create a MachiningRecordService per machine
 * for the shared Start, End and Span. GetMachiningRecordList also reads a work time once, from the
 * first machine, and passes that same object to every machine's service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

using NCMonitorMVC.Models;

namespace NCMonitorMVC.Services
{
    public class PluralMachiningRecordService
    {
        public List<MachiningRecordContext> GetProgramMachiningRecordList(DateTimeOffset Start, DateTimeOffset End, TimeSpan Span, string Group1Name, string Group2Name)
        {
            List<MachiningRecordContext> MachiningRecordContextList = new List<MachiningRecordContext>();
            List<int> MachineIdList = new List<int>();
            MachineIdList = GetMachineIdList(Group1Name, Group2Name);
            int abortCount = 0;
            // Only the first 50 ids are processed. abortCount is raised before the check, so the
            // 51st id breaks out of the loop.
            int MaxCount = 50;
            foreach (int Machineid in MachineIdList)
            {
                abortCount++;
                if (abortCount > MaxCount)
                {
                    break;
                }
                MachiningRecordService MachiningRecordService = new MachiningRecordService(Machineid, Start, End, Span);
                MachiningRecordContext machiningRecordContext = MachiningRecordService.GetProgramMachiningRecord();
                MachiningRecordContextList.Add(machiningRecordContext);
            }
            return MachiningRecordContextList;
        }

        public List<MachiningRecordContext> GetMachiningRecordList(DateTimeOffset Start, DateTimeOffset End, TimeSpan Span, string Group1Name, string Group2Name)
        {
            worktime WorkTime = null;
            List<MachiningRecordContext> MachiningRecordContextList = new List<MachiningRecordContext>();
            List<int> MachineIdList = new List<int>();
            MachineIdList = GetMachineIdList(Group1Name, Group2Name);
            int abortCount = 0;
            int MaxCount = 50;
            foreach (int Machineid in MachineIdList)
            {
                abortCount++;
                if (abortCount > MaxCount)
                {
                    break;
                }
                MachiningRecordService MachiningRecordService = new MachiningRecordService(Machineid, Start, End, Span);
                // The work time is loaded only for the first machine, and all later machines reuse
                // it.
                if (WorkTime == null)
                {
                    ProgressManagementService progressManagementService = new ProgressManagementService(Machineid);
                    progressManagementService.GetWorkTime(out WorkTime);
                }
                MachiningRecordService.SetWorkTime(WorkTime);
                MachiningRecordContext machiningRecordContext = MachiningRecordService.GetMachiningRecordContext();
                MachiningRecordContextList.Add(machiningRecordContext);
            }
            return MachiningRecordContextList;
        }
        /// <summary>
        /// Returns ids from registermcn ordered by C_sno. A null group name means no filter on that
        /// column, so when both are null every machine is returned. An error of the query is passed
        /// on, so that it is not shown as a report without machines.
        /// </summary>
        protected List<int> GetMachineIdList(string Group1Name, string Group2Name)
        {
            List<int> MachineIdList = new List<int>();
            msettingDBContext msettingDBContext = new msettingDBContext();

            try
            {
                IEnumerable<registermcn> registermcn = (from p in msettingDBContext.registermcn orderby p.C_sno select p);
                if (Group1Name != null)
                {
                    // Because registermcn is typed as IEnumerable, this filter runs in memory over
                    // all rows fetched from the table, not in the database query.
                    registermcn = from p in registermcn.OrderBy(p => p.C_sno) where p.C_group == Group1Name select p;
                }
                if (Group2Name != null)
                {
                    registermcn = from p in registermcn.OrderBy(p => p.C_sno) where p.C_group2 == Group2Name select p;
                }

                foreach (registermcn Machine in registermcn)
                {
                    MachineIdList.Add(Machine.C_id);
                }
            }
            catch (Exception ex)
            {
                string err = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                throw;
            }
            finally
            {
                msettingDBContext.Dispose();
            }
            return MachineIdList;
        }

    }
}
