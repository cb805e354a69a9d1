/*
 * Models status and production history and the search forms over them. NCStatusHistry marks where
 * a machine entered a status, using fixed status codes. ProductionHistry gives a program's time
 * span with a per-unit and a total ProductionResult. SearchItems holds a search type and the
 * matching plan or production-history item, each a list of SearchKey rows that combine a key, a
 * value, a condition and an and/or choice. SearchResultProductionHistory returns one program run
 * with its dates, counts, cycle-time figures and two query strings.
 */
using System;
using System.Collections.Generic;

namespace NCMonitorMVC.Models
{
    public class HolidayList
    {
        public List<DateTime> Holidays { set; get; }
    }

    public class NCStatusHistry
    {
        /// <summary>
        /// The same codes that GetStatusColor and GetStatuLabel switch on; a change here needs the
        /// same change there.
        /// </summary>
        public const short StNoConn = -1;
        public const short StStop1 = 0;
        public const short StStop2 = 1;
        public const short StAlarm1 = 10;
        public const short StAlarm2 = 11;
        public const short StRun = 20;

        public int MachineId { set; get; }
        public DateTimeOffset Start { set; get; }
        public short Status { set; get; }

        /// <summary>
        /// An array of string lists; its length and what each index holds are set by whoever fills
        /// it.
        /// </summary>
        public List<string>[] AlmMessage { set; get; }
    }

    public class ProductionHistry
    {
        public int MachineId { set; get; }
        public DateTimeOffset Start { set; get; }
        public DateTimeOffset End { set; get; }
        public string ProgramName { set; get; }
        public ProductionResult UnitResult { set; get; }
        public ProductionResult TotalResult { set; get; }
    }

    public class ProductionResult
    {
        public int Plan { set; get; }
        public int Actual { set; get; }
        public int Defective { set; get; }
        public TimeSpan RunningTime { set; get; }
        public TimeSpan PassedTime { set; get; }
    }

    public class HistoryCondition
    {
        public System.DateTimeOffset StartDateTime { set; get; }
        public System.DateTimeOffset EndDateTime { set; get; }
        public System.TimeSpan SpanTime { set; get; }
        public int MachineId { set; get; }
    }

    public class SearchKey
    {
        public string Name { set; get; }
        public string Key { set; get; }
        public string Value { set; get; }
        /// <summary>
        /// Condition and AndOr are label/value pairs, so each search row carries both the shown
        /// text and the value.
        /// </summary>
        public LavelValue Condition { set; get; }
        public LavelValue AndOr { set; get; }
    }

    public class LavelValue
    {
        public string label { set; get; }
        public string value { set; get; }
    }

    public class SearchItems
    {
        public string SearchType { set; get; }
        public SearchItemPlan PlanItem { set; get; }
        public SearchItemProductionHistory ProdHistItem { set; get; }
    }

    public class SearchItemPlan
    {
        /// <summary>
        /// A public field, not a property, left null until set.
        /// </summary>
        public List<SearchKey> searchKey;
    }

    public class SearchItemProductionHistory
    {
        public List<SearchKey> searchKey;
        /// <summary>
        /// Defaults to true, so a request that omits it still has it set.
        /// </summary>
        public bool calDetail { set; get; } = true;
    }

    public class SearchResultTableProduction
    {
        public SearchOptionProductionHistory Option { set; get; }
        public List<SearchResultProductionHistory> Items { set; get; }
    }

    public class SearchOptionProductionHistory
    {
        public string CycleTimeType { set; get; }
    }

    public class SearchResultProductionHistory
    {
        public int Sno { set; get; }
        public int MachineId { set; get; }
        public string MachineGroup1 { set; get; }
        public string MachineGroup2 { set; get; }
        public string MachineName { set; get; }
        public string ProgramName { set; get; }
        public string ProgramComment { set; get; }
        public string StartDateStr { set; get; }
        public string EndDateStr { set; get; }
        /// <summary>
        /// Start and end each appear three ways, as display string, ticks and offset, and each form
        /// is set separately.
        /// </summary>
        public long StartDateTicks { set; get; }
        public long EndDateTicks { set; get; }
        public long StartOffset { set; get; }
        public long EndOffset { set; get; }
        public int Plan { set; get; }
        public int Actual { set; get; }
        public int Count { set; get; }
        public long RunningTime { set; get; }

        public long CycleTimeAvg { set; get; }
        public long CycleTimeMed { set; get; }
        public double RunningRate { set; get; }

        /// <summary>
        /// 時点(累積/サイクル内）個数取得用クエリ
        /// </summary>
        public string PartCountQuery { set; get; }

        /// <summary>
        /// 予定作成用クエリ
        /// </summary>
        public string CreatePlanQuery { set; get; }

        public string SearchGropu1 { get; set; }
        public string SearchGropu2 { get; set; }
    }

    /// <summary>
    /// Carries the program-level members of SearchResultProductionHistory under the same names,
    /// without the counts and times.
    /// </summary>
    public class SearchProgram
    {
        public int MachineId { set; get; }
        public long StartDateTicks { set; get; }
        public long EndDateTicks { set; get; }
        public string ProgramName { set; get; }
        public string ProgramComment { set; get; }
        public long StartOffset { set; get; }
        public long EndOffset { set; get; }
        public string SearchGropu1 { get; set; }
        public string SearchGropu2 { get; set; }
    }

    public class SearchResultTablePlan
    {
        public SearchOptionWorkplan Option { set; get; }
        public List<SearchResultWorkplan> Items { set; get; }
    }

    /// <summary>
    /// Has no members, so it serializes as an empty object.
    /// </summary>
    public class SearchOptionWorkplan
    {
    }
}
