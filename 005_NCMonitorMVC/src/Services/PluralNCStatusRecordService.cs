/*
 * For each machine that matches the group filters, up to 50, gathers status records and the
 * machine name. It also works out power used on each calendar day from Start's date to End's date,
 * and pairs the two in an NCStatusRecordContextPlus for charts. Daily power comes from joining
 * power records to change-time records in the machine's own record database and adding up the
 * increases in the cumulative power value. The machine-id query is the same as the one in
 * PluralMachiningRecordService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

using NCMonitorMVC.Models;

namespace NCMonitorMVC.Services
{
    public class PluralNCStatusRecordService
    {
        public List<NCStatusRecordContextPlus> GetNCStatusRecordList(DateTimeOffset Start, DateTimeOffset End, string Group1Name, string Group2Name)
        {
            List<NCStatusRecordContextPlus> NCStatusRecordContextList = new List<NCStatusRecordContextPlus>();
            List<int> MachineIdList = new List<int>();

            // Counts calendar days inclusively. Start 03/30 10:00 and End 04/01 08:00 give 04/02
            // minus 03/30, which is 3 days.
            int days = (int)(End.AddDays(1).Date - Start.Date).TotalDays;
            string[] DayValue = new string[days];
            for (int i = 0; i < days; i++)
            {
                // Builds one label such as "03/30" for each day index, shared by every machine.
                DayValue[i] = Start.AddDays(i).Date.ToString("MM/dd");
            }

            MachineIdList = GetMachineIdList(Group1Name, Group2Name);

            MachineInfoService machineInfoService = new MachineInfoService();
            MachineName machineName = new MachineName();

            int abortCount = 0;
            int MaxCount = 50;
            foreach (int Machineid in MachineIdList)
            {
                abortCount++;
                if (abortCount > MaxCount)
                {
                    break;
                }
                NCStatusRecordContextPlus nCStatusRecordContextPlus = new NCStatusRecordContextPlus();

                NCStatusRecordService NCStatusRecordService = new NCStatusRecordService(Machineid, Start, End);
                NCStatusRecordContext ncStatusRecordContext = NCStatusRecordService.GetStatusRecord(false);

                // The machine id is narrowed to short to fit RecordId.
                ncStatusRecordContext.RecordId = (short)Machineid;

                // machineName is set again for each machine through the out parameter and is also
                // stored in the chart.
                machineInfoService.GetMachineInfo(Machineid, out machineName);
                ncStatusRecordContext.machineName = machineName;

                nCStatusRecordContextPlus.NCStatusRecordContext = ncStatusRecordContext;

                StackedLineChart stackedLineChart = new StackedLineChart();
                List<StackedLineChartData> stackedLineChartDataList = new List<StackedLineChartData>();
                // Keeps the last cumulative reading across days, so the first increase of each day
                // is measured from the previous day's last reading.
                double LastChgSno = 0;
                bool HasLastChgSno = false;

                for (int i = 0; i < days; i++)
                {
                    DateTimeOffset SAT = Start.Date.AddDays(i);
                    // Each day runs from midnight to the next midnight. Both ends are inclusive,
                    // so a record exactly at midnight counts in two days.
                    DateTimeOffset END = Start.Date.AddDays(i + 1);

                    // A new context is built for each day, opening the database named after the
                    // machine id.
                    mrecordDBContext mrecordContext = new mrecordDBContext(Machineid.ToString());
                    PowerIncrease powerIncrease = new PowerIncrease();
                    var recordpwr = mrecordContext.pwrrecord_1;
                    var recordchg = mrecordContext.chgtmrecord_1;

                    // Takes power rows whose change-time row falls within the day, ordered by
                    // change-time serial number.
                    var recordData = from m in recordpwr.Join(recordchg, m => m.C_chgtmsno, n => n.C_sno, (m, n) => new { m, n }).Where(h => h.n.C_time >= SAT && h.n.C_time <= END).OrderBy(h => h.n.C_sno).Select(h => h.m) select m;
                    // Until a first reading has been seen, the baseline is that reading, so it
                    // adds 0. After that, and on days with no data, the baseline is LastChgSno.
                    double BfPower = (recordData.Count() != 0) ? ((!HasLastChgSno) ? recordData.FirstOrDefault().C_pwrinteg : LastChgSno) : LastChgSno;
                    double CalPowerValue = 0;
                    foreach (pwrrecord_1 res in recordData)
                    {
                        // Adds the increase over the previous reading, but a drop of more than 1
                        // counts as a counter restart and adds the whole reading. For example,
                        // with a previous reading of 100, a reading of 105 adds 5, a reading of 3
                        // adds 3, and a reading of 99.5 adds -0.5.
                        CalPowerValue += (res.C_pwrinteg + 1 >= BfPower) ? res.C_pwrinteg - BfPower : res.C_pwrinteg;
                        BfPower = res.C_pwrinteg;

                        LastChgSno = (double)res.C_pwrinteg;
                        HasLastChgSno = true;
                    }

                    mrecordContext.Dispose();

                    StackedLineChartData stackedLineChartData = new StackedLineChartData();
                    stackedLineChartData.DayValue = DayValue[i];
                    stackedLineChartData.PowerValue = CalPowerValue;

                    stackedLineChartDataList.Add(stackedLineChartData);

                }

                stackedLineChart.MachineName = machineName;
                stackedLineChart.StackedLineChartDatas = stackedLineChartDataList;

                nCStatusRecordContextPlus.StackedLineChart = stackedLineChart;
                NCStatusRecordContextList.Add(nCStatusRecordContextPlus);
            }
            return NCStatusRecordContextList;
        }

        protected List<int> GetMachineIdList(string Group1Name, string Group2Name)
        {
            List<int> MachineIdList = new List<int>();
            msettingDBContext msettingDBContext = new msettingDBContext();

            try
            {
                IEnumerable<registermcn> registermcn = (from p in msettingDBContext.registermcn orderby p.C_sno select p);
                if (Group1Name != null)
                {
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
                string err = (ex.InnerException != null) ? ex.InnerException.Message : ex.Message;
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
