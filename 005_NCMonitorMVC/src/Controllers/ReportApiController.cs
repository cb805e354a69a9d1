/*
 * Returns report data as read-only lists: registered machines, one holiday calendar, work shifts,
 * and a machine's status history and machining results for a time range. The first three each open
 * their own context and copy rows into transfer objects; errors there are swallowed, so callers
 * may get empty or partial lists but never null. The status and production lists come from record
 * services built from the caller's machine id and time range, and their exceptions are not caught.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NCMonitorMVC.Services;
using NCMonitorMVC.Models;
using System.Web.Mvc;
using System.Web.Http;

namespace NCMonitorMVC.Controllers
{
    public class ReportApiController : System.Web.Http.ApiController
    {
        public List<MachineInfo> GetMachineList()
        {
            List<MachineInfo> MachineList = new List<MachineInfo>();
            var DBcontext = new msettingDBContext();

            // The query is only built here and runs in the foreach, so database errors surface
            // inside the try. Machines already copied at that point are still returned.
            var query = DBcontext.registermcn.OrderBy(p => p.C_sno);

            try
            {
                foreach (registermcn Machine in query)
                {
                    MachineInfo item = new MachineInfo();
                    item.MachineId = Machine.C_id;
                    item.HolidayName = Machine.C_holidatname;
                    item.MachineName = Machine.C_name;
                    item.WorktimeName = Machine.C_worktname;
                    item.Group1Name = Machine.C_group;
                    item.Group2Name = Machine.C_group2;
                    MachineList.Add(item);
                }
            }
            catch
            {
            }
            return MachineList;
        }

        public HolidayList GetHolidayList([FromUri] string HolidayName)
        {
            // The list is attached before loading, so a bad calendar name or a failed query
            // returns an empty or partial list instead of null.
            HolidayList HolidayList = new HolidayList();
            List<DateTime> Holidays = new List<DateTime>();
            HolidayList.Holidays = Holidays;

            var DBContext = new mholidayDBContext();

            try
            {
                // Picks the holiday table that matches the requested calendar name before the
                // query runs.
                DBContext.SetHolidayTableName(HolidayName);

                try
                {
                    var query = DBContext.holiday.OrderBy(m => m.C_holiday);

                    int Count = query.Count();

                    foreach (holiday result in query)
                    {
                        Holidays.Add(result.C_holiday);
                    }
                }
                catch
                {
                }
            }
            catch
            {
            }
            return HolidayList;
        }
        public List<WorkTimeInfo> GetWorkTimeList()
        {
            List<WorkTimeInfo> WorkTimeList = new List<WorkTimeInfo>();
            var DBContext = new mworkingDBContext();

            try
            {
                // Shifts are ordered by C_sno, which is also the id they are returned with.
                var query = DBContext.worktime.OrderBy(m => m.C_sno);

                foreach (worktime WorkTime in query)
                {
                    WorkTimeInfo item = new WorkTimeInfo();
                    item.WorktmId = WorkTime.C_sno;
                    item.Name = WorkTime.C_worktname;
                    item.StartTime = WorkTime.C_starttime;
                    item.EndTime = WorkTime.C_endtime;
                    WorkTimeList.Add(item);
                }
            }
            catch (Exception)
            {
            }
            return WorkTimeList;
        }

        public List<NCStatusHistry> GetStsList([FromUri] HistoryCondition Condition)
        {
            List<NCStatusHistry> NCStsList = new List<NCStatusHistry>();

            // Nothing here is caught, so a failure in the service reaches the Web API pipeline.
            NCStatusRecordService NCsts = new NCStatusRecordService(Condition.MachineId, Condition.StartDateTime, Condition.EndDateTime);

            var context = NCsts.GetStatusRecord(false);

            foreach (NCStatusRecord item in context.NCStatusRecords)
            {
                NCStatusHistry element = new NCStatusHistry();
                // The machine id comes from the request, not from the record.
                element.MachineId = Condition.MachineId;
                element.Start = item.C_time;
                element.Status = item.C_status;

                int AlmCount = item.almString.Length;
                List<string>[] NumberMessage = new List<string>[AlmCount];

                // Every almString entry gets a list, even an empty one, so positions stay aligned
                // with almString. For ["A\nB", ""] the result is [["A","B"], []].
                for (int i = 0; i < AlmCount; i++)
                {
                    List<string> LineMessage = new List<string>();
                    NumberMessage[i] = LineMessage;

                    if (item.almString[i] != "")
                    {
                        string[] Messages = item.almString[i].Split('\n');
                        foreach (string LineItem in Messages)
                        {
                            LineMessage.Add(LineItem);
                        }
                    }
                }

                element.AlmMessage = NumberMessage;

                NCStsList.Add(element);
            }
            return NCStsList;
        }
        
        public List<ProductionHistry> GetProductionList([FromUri] HistoryCondition Condition)
        {
            List<ProductionHistry> ProductionHist = new List<ProductionHistry>();

            // SpanTime is passed to this service only; the status service above takes no span.
            MachiningRecordService Pdctn = new MachiningRecordService(Condition.MachineId, Condition.StartDateTime, Condition.EndDateTime, Condition.SpanTime);
            var context = Pdctn.GetMachiningRecordContext();

            foreach (MachiningRecord item in context.MachiningRecords)
            {
                ProductionHistry element = new ProductionHistry();
                // The machine id comes from each record here, unlike in GetStsList.
                element.MachineId = item.machine_id;
                element.Start = item.Start_time;
                element.End = item.End_time;
                element.ProgramName = item.work_name;

                ProductionResult unitResult = new ProductionResult();
                ProductionResult totalResult = new ProductionResult();
                // Separate objects hold the current result and the running total. They are
                // attached first and filled through the same references.
                element.UnitResult = unitResult;
                element.TotalResult = totalResult;

                unitResult.Plan = item.CurrentResult.Plan;
                unitResult.Actual = item.CurrentResult.Actual;
                unitResult.Defective = item.CurrentResult.Defective;
                unitResult.RunningTime = item.CurrentResult.RunningTime;
                unitResult.PassedTime = item.CurrentResult.PassedTime;

                totalResult.Plan = item.TotalResult.Plan;
                totalResult.Actual = item.TotalResult.Actual;
                totalResult.Defective = item.TotalResult.Defective;
                totalResult.RunningTime = item.TotalResult.RunningTime;
                totalResult.PassedTime = item.TotalResult.PassedTime;

                ProductionHist.Add(element);
            }
            return ProductionHist;
        }
    }
}
