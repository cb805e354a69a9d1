/*
 * Builds one monitoring report as CSV in memory and returns it as a file download. GetCsvFile
 * copies the request's conditions into a PageConditionItem and writes a shared header block
 * (machine, dates, span, groups, working hours and holidays). It then usually writes nine blank
 * spacer rows, followed by the page-specific section from one of the Get...String methods, each of
 * which queries a service and joins cells with commas. The controller-level MachineName, MachineId
 * and group name properties are state shared within the request. GetCsvFile seeds the group names,
 * GetMachineName fills and caches the machine data, and GetFileMachineName reads them afterwards
 * to build the file name, so it must run after GetMachineName.
 */
using NCMonitorMVC.Models;
using NCMonitorMVC.Resources;
using NCMonitorMVC.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Text;
using System.IO;
using System.Globalization;
using System.Threading;

namespace NCMonitorMVC.Controllers
{
    /// <summary>
    /// The instance properties below carry machine and group data between the report writers and
    /// the file-name builders within one request.
    /// </summary>
    public class DownloadController : Controller
    {
        /// <summary>
        /// 取得したマシン名
        /// </summary>
        protected string MachineName { get; set; }

        /// <summary>
        /// 取得したマシンID
        /// </summary>
        protected int MachineId { get; set; }

        /// <summary>
        /// 取得したマシングループ1の名称
        /// </summary>
        protected string Group1Name { get; set; }

        /// <summary>
        /// 取得したマシングループ2の名称
        /// </summary>
        protected string Group2Name { get; set; }



        /// <summary>
        /// CSVファイルのダウンロードアクション
        /// </summary>
        /// <param name="FileItem">ダウンロード条件</param>
        /// <returns>ダウンロードファイルのリザルト</returns>
        public FileContentResult GetCsvFile(DownloadFileItem FileItem)
        {
            // PageName selects the report section below. The comparisons are exact and
            // case-sensitive, so a name that matches none of them yields a file holding only the
            // header block and spacer rows, with an empty title prefix.
            string page_name = FileItem.PageName;
            PageConditionItem pi = new PageConditionItem();

            pi.StartDateTime = FileItem.StartDateTime;
            pi.EndDateTime = FileItem.EndDateTime;

            // SpanTime is passed on to the record services and shown in the header in whole hours.
            pi.SpanTime = FileItem.SpanTime;
            pi.MachineId = FileItem.MachineId;

            pi.Group1Name = FileItem.Group1Name;
            pi.Group2Name = FileItem.Group2Name;

            // Also stored on the controller, because GetPageConditonString and GetFileMachineName
            // read these properties rather than pi.
            Group1Name = FileItem.Group1Name;
            Group2Name = FileItem.Group2Name;

            //CSVファイルのメモリストリーム
            MemoryStream ms = new MemoryStream();
            // Starts as UTF-8; the culture check below swaps in a Shift-JIS writer over the same
            // still-empty stream before anything is written.
            StreamWriter sw = new StreamWriter(ms, Encoding.GetEncoding("utf-8"));
            CultureInfo ci = new CultureInfo("ja-JP");
            // Matches when the request thread's culture has the same CompareInfo as ja-JP, so that
            // culture gets Shift-JIS output and every other culture keeps UTF-8.
            if (Thread.CurrentThread.CurrentCulture.CompareInfo == ci.CompareInfo)
            {
                // 言語が日本語のときshift-jis形式
                sw = new StreamWriter(ms, System.Text.Encoding.GetEncoding("shift-jis"));
            }
            
            // Header block comes first. The four flags from the request decide whether groups,
            // machine, dates and span are printed. They are passed by position, so their order
            // here must match the parameter order of GetPageConditonString: group, machine, date,
            // span.
            sw.Write(GetPageConditonString(pi, FileItem.BGroupName, FileItem.BMachineName, FileItem.BDate, FileItem.BSpanTime));

            // NCStatusRecord writes nine rows of its own (power, CO2 and seven blanks) in place of
            // these spacer rows, so its tables start at the same row as other pages' sections.
            if (page_name != "NCStatusRecord")
            {
                sw.Write(SetMiddleArea());
            }

            //ページによってファイル作成関数を変更
            string page_sup = null;
            // Exactly one branch appends the page-specific section. page_sup stays null except for
            // operations, where it becomes the page suffix of the file title.
            if (page_name == "MachiningRecord")
            {

                sw.Write(GetMachiningDataString(pi));

            }
            else if (page_name == "MachiningRecordDetail")
            {

                sw.Write(GetMachiningDetailDataString(pi));
            }
            else if(page_name == "PluralMachiningRecord")
            {
                sw.Write(GetPluralMachiningDataString(pi));
            }
            else if (page_name == "NCProcessing")
            {

                // NCProcessing stacks two tables: part counts, then one blank row, then the same
                // production plan table that the workplans page exports.
                sw.Write(GetProcessingDataString(pi));

                StringBuilder sb = new StringBuilder();
                sb.AppendLine();
                sw.Write(sb.ToString());
                sw.Write(GetWorkplanString(pi));

            }
            else if(page_name ==  "PluralNCProcessing")
            {
                sw.Write(GetPluralProcessingDataString(pi));

            }
            else if (page_name == "NCStatusRecord")
            {
                sw.Write(GetStatusDataString(pi));

            }
            else if (page_name == "PluralNCStatusRecord")
            {
                sw.Write(GetPluralStatusDataString(pi));

            }
            else if (page_name == "productions")
            {
                sw.Write(GetDefectiveDataString(pi));

            }
            else if (page_name == "workplans")
            {
                sw.Write(GetWorkplanString(pi));

            }
            else if(page_name == "PluralWorkplan")
            {
                sw.Write(GetPluralWorkplanString(pi));
            }
            else if (page_name == "operations")
            {
                // When no selected page is stored in TempData, nothing is written for operations
                // and the file name gets no page suffix.
                if (TempData["SelectPageNo"] != null)
                {
                    // The cast requires a boxed int. Reading a TempData entry marks it for removal
                    // at the end of the request, so writing it back keeps the selected page for
                    // the next request.
                    int pageNo = (int)TempData["SelectPageNo"];
                    TempData["SelectPageNo"] = pageNo;
                    /*サービスメソッドにてCSV文字列生成*/
                    sw.Write(GetOperationDataString(pi, pageNo));
                    // For page 3 this gives _3, so the file title becomes OperatorHist_3.
                    page_sup = "_" + pageNo.ToString();
                }
            }
            else if (page_name == "NCAlert")
            {
                sw.Write(GetAlertDataString(pi));
            }

            // CSVファイル名を作成
            string ftitle = GetFileTitleName(page_name, page_sup);

            // Pushes the writer's buffered characters into the MemoryStream; without this,
            // ms.ToArray would miss the tail of the report.
            sw.Flush();

            // Called for its side effects: it sets MachineId and MachineName and, for a single
            // machine, the group names that GetFileMachineName reads next. If the header already
            // looked up the same id, the cached name is reused.
            GetMachineName(pi.MachineId);
            //ファイル名不正文字を変換
            string mcn = GetFileMachineName();
            char[] invalidChars = Path.GetInvalidFileNameChars();
            // Each character that the platform does not allow in file names becomes an underscore;
            // for example, a machine named A/B gives A_B.
            string outname = new string(mcn.Select(c => invalidChars.Contains(c) ? '_' : c).ToArray());
      

            string start = pi.StartDateTime.ToString("yyyy_MM_dd");
            // The name follows the pattern title_label_start, with the start date written as
            // year_month_day, e.g. ProductionHist_<machine>_<yyyy_MM_dd>.csv. An unknown page
            // gives an empty title, so the name starts with an underscore.
            string fileName = string.Format("{0}_{1}_{2}.csv", ftitle, outname, start);

            // ファイル保存
            return File(ms.ToArray(), "text/csv", fileName);
        }

        /// <summary>
        /// 生産計画ファイル文字列取得
        /// </summary>
        /// <param name="PageItem">ページ条件</param>
        /// <returns>生産計画ファイル文字列</returns>
        protected string GetWorkplanString(PageConditionItem PageItem)
        {
            /*生産計画表題文字列を取得*/
            StringBuilder sb = new StringBuilder();
            // Title row, then header row; GetWorkplanItemString(false) leaves out the machine-name
            // column, matching the rows written below with a null machine name.
            sb.AppendFormat("{0},{1}", SharedString.TitleTitle, SharedString.TitleWorkPlan);
            sb.AppendLine();
            /*生産計画項目文字列を取得*/
            sb.Append(GetWorkplanItemString(false));
            sb.AppendLine();

            /*マシニング記録サービスクラス取得*/
            MachiningRecordService mcnRecSvc = new MachiningRecordService(PageItem.MachineId, PageItem.StartDateTime, PageItem.EndDateTime, PageItem.SpanTime);
            List<workplan> wrkPlans = null;
            // Plans come from MachiningRecordService for the single machine and date range; a null
            // list leaves just the two header rows.
            wrkPlans = mcnRecSvc.GetWorkplanRecord(); //plan with no data

            if (wrkPlans != null)
            {
                foreach (var wrkPlan in wrkPlans)
                {
                    /*生産計画情報文字列を取得*/
                    sb.Append(GetWorkplanDataString(wrkPlan, null));
                    sb.AppendLine();
                }
            }

            return sb.ToString();
        }
        /// <summary>
        /// 複数台生産計画ファイル文字列取得
        /// </summary>
        /// <param name="PageItem">ページ条件</param>
        /// <returns>生産計画ファイル文字列</returns>
        protected string GetPluralWorkplanString(PageConditionItem PageItem)
        {
            /*生産計画表題文字列を取得*/
            StringBuilder sb = new StringBuilder();
            // Same title as the single-machine version, but the header gets a leading machine-name
            // column.
            sb.AppendFormat("{0},{1}", SharedString.TitleTitle, SharedString.TitleWorkPlan);
            sb.AppendLine();
            /*生産計画項目文字列を取得*/
            sb.Append(GetWorkplanItemString(true));
            sb.AppendLine();

            /*生産計画サービスクラス取得*/
            WorkPlanService wrkPlanSvc = new WorkPlanService();
            // WorkPlanService returns plans for the machines in the two groups over the range.
            // Each item pairs the plan (wplan1) with its machine, whose name fills the first cell
            // of the row.
            List<ProductionPlan> wrkPlans = wrkPlanSvc.GetWorkplanList(PageItem.StartDateTime, PageItem.EndDateTime, PageItem.Group1Name, PageItem.Group2Name);
            if (wrkPlans != null)
            {
                foreach (var wrkPlan in wrkPlans)
                {
                    /*生産計画情報文字列を取得*/
                    sb.Append(GetWorkplanDataString(wrkPlan.wplan1, wrkPlan.MachineN.macine_name));
                    sb.AppendLine();
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// 生産計画項目文字列取得
        /// </summary>
        /// <returns>生産計画項目文字列</returns>
        protected string GetWorkplanItemString(bool Plural)
        {
            /*顧客情報サービスクラスを取得*/
            CustomItemNameService cstNameSvc = new CustomItemNameService();
            /*顧客情報を取得*/
            Dictionary<string, string> cstName = cstNameSvc.GetCstItemDictionaly("workplans");
            /*生産計画項目文字列を作成・取得*/
            StringBuilder sb = new StringBuilder();
            // Only the plural export prefixes the machine-name header, mirroring
            // GetWorkplanDataString, which adds that cell only when it is given a name.
            if (Plural)
            {
                sb.AppendFormat("{0},",SharedString.McnName);
            }
            // Customer-defined names for the three reserve columns come from the dictionary, and a
            // missing WorkplanReserve key throws KeyNotFoundException. Placeholders {8} and {9}
            // have no comma between them, so the run-rate label and its unit share one cell,
            // giving twelve header cells for the twelve data cells.
            sb.AppendFormat("{0},{1},{2},{3},{4},{5},{6},{7},{8}{9},{10},{11},{12}", SharedString.DatetimeStartDayTime,
                            SharedString.DatetimeStartWeek,
                            SharedString.DatetimeEndDayTime,
                            SharedString.DatetimeEndWeek,
                            SharedString.McnPlan,
                            cstName["WorkplanReserve1"], cstName["WorkplanReserve2"],
                            SharedString.WorkplanCT,//注：生産計画予実設定のカスタム項目文字列「CT」
                            SharedString.WorkplanPlanRunRate,//注：生産計画予実設定のカスタム項目文字列「目標稼働率」
                            SharedString.UnitRate,
                            SharedString.WorkPlanSetuptime, cstName["WorkplanReserve3"],
                            SharedString.McnProgramName);
            return sb.ToString();
        }

        /// <summary>
        /// 生産計画情報文字列
        /// </summary>
        ///<param name="Plan">レコード情報</param>
        ///<param name="MachineName">マシン名</param>
        /// <returns>生産計画情報文字列</returns>
        protected string GetWorkplanDataString(workplan Plan, string MachineName)
        {
            DateTimeStringService dtSvc = new DateTimeStringService();
            StringBuilder sb = new StringBuilder();
            // A non-null name adds the leading machine cell used by the plural export;
            // single-machine rows pass null.
            if (MachineName != null)
            {
                sb.AppendFormat("{0},", MachineName);
            }
            // Start and end are each split into a date-time cell and a weekday cell, matching the
            // four date headers.
            sb.Append(dtSvc.GetDateTimeString(Plan.C_periods,true,false));
            sb.Append(',');
            sb.Append(dtSvc.GetWeekString(Plan.C_periods));
            sb.Append(',');
            sb.Append(dtSvc.GetDateTimeString(Plan.C_periode, true, false));
            sb.Append(',');
            sb.Append(dtSvc.GetWeekString(Plan.C_periode));
            sb.AppendFormat(",{0}", Plan.C_target);
            sb.Append(',');
            // Free-text reserve fields go through GetCSVFieldString, so a value containing a comma
            // is quoted and stays in one cell.
            sb.Append(GetCSVFieldString(Plan.C_reserve1));
            sb.Append(',');
            sb.Append(GetCSVFieldString(Plan.C_reserve2));
            sb.Append(',');
            // Each optional value writes an empty cell when null, but the separator after it is
            // always written, so later columns keep their place. Cycle time keeps tenths of a
            // second, e.g. 1 min 23.4 s becomes 0:1:23.4.
            if (Plan.C_PlanCycletime != null)
                sb.Append(DisplayTimeSpan(Plan.C_PlanCycletime.Value, false, true, true));
            sb.Append(',');
            if(Plan.C_PlanRunningRate != null)
                sb.AppendFormat("{0}", Plan.C_PlanRunningRate.Value);
            sb.Append(',');
            // Setup time is shown as hours:minutes only, e.g. 1 h 30 min becomes 1:30.
            if (Plan.C_PlanSetuptime != null)
                sb.Append(DisplayTimeSpan(Plan.C_PlanSetuptime.Value, false, false, false));
            sb.Append(',');
            sb.Append(GetCSVFieldString(Plan.C_reserve3));
            sb.Append(',');
            sb.Append(GetCSVFieldString(Plan.C_ProgName1));
    
            return sb.ToString();
        }

        /// <summary>
        /// 生産品不良数項目文字列を取得
        /// </summary>
        /// <returns>生産品不良数項目文字列</returns>
        protected string GetDefectiveDataString(PageConditionItem PageItem)
        {

            // Remark headers come from customer item names for the productions page;
            // ProductRemarks1 to ProductRemarks3 must exist in the dictionary.
            CustomItemNameService cstNameSvc = new CustomItemNameService();
            /*顧客情報を取得*/
            Dictionary<string, string> cstName = cstNameSvc.GetCstItemDictionaly("productions");
            StringBuilder sb = new StringBuilder();

            // 表題
            sb.AppendFormat("{0},{1}", SharedString.TitleTitle, SharedString.TitleProduction);
            sb.AppendLine();

            sb.AppendFormat("{0},{1},{2},{3},{4},{5}", SharedString.DatetimeDayTime, SharedString.DatetimeWeek, SharedString.ProductDefectiveCount, cstName["ProductRemarks1"], cstName["ProductRemarks2"], cstName["ProductRemarks3"]);
            sb.AppendLine();

            /*マシニング記録サービスクラス取得*/
            MachiningRecordService mcnRecSvc = new MachiningRecordService(
                PageItem.MachineId,
                PageItem.StartDateTime, PageItem.EndDateTime,
                PageItem.SpanTime);

            // 不良品数データ取得
            List<production> prds = null;
            // One row per production record in the range; a null list leaves only the title and
            // header rows.
            prds = mcnRecSvc.GetProductionRecord();

            if (prds != null)
            {
                DateTimeStringService dtSvc = new DateTimeStringService();
                foreach (var prd in prds)
                {
                    // Six cells per row in header order: time, weekday, defect count and the three
                    // remarks.
                    sb.Append(dtSvc.GetDateTimeString(prd.C_time,true,false));
                    sb.Append(',');
                    sb.Append(dtSvc.GetWeekString(prd.C_time));
                    sb.AppendFormat(",{0}", prd.C_defective_count);
                    sb.AppendFormat(",{0}", prd.C_reserve1);
                    sb.AppendFormat(",{0}", prd.C_reserve2);
                    sb.AppendFormat(",{0}", prd.C_reserve3);
                    sb.AppendLine();
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// マシニング記録項目文字列を取得
        /// </summary>
        /// <returns>マシニング記録項目文字列</returns>
        protected string GetMachiningDataString(PageConditionItem PageItem)
        {
            /*マシニング記録項目文字列を作成・取得*/
            StringBuilder sb = new StringBuilder();

            // 表題
            sb.AppendFormat("{0},{1}", SharedString.TitleTitle, SharedString.TitleMachiningRecord);
            sb.AppendLine();

            // Placeholders {4}({5}) form one cell, program(comment). {10}{11}{12} and {13}{14}{15}
            // are each joined without commas into one cell, so the header has eleven cells for the
            // eleven data cells written per record.
            sb.AppendFormat("{0},{1},{2},{3},{4}({5}),{6},{7},{8},{9},{10}{11}{12},{13}{14}{15}",
                            SharedString.DatetimeStartDayTime,
                            SharedString.DatetimeStartWeek,
                            SharedString.DatetimeEndDayTime,
                            SharedString.DatetimeEndWeek,
                            SharedString.McnProgramName,
                            SharedString.McnComment,
                            SharedString.McnActual,//注：生産計画予実設定のカスタム項目文字列「実績」
                            SharedString.McnDefective,//注：生産計画予実設定のカスタム項目文字列「不良」
                            SharedString.McnRunningTime,
                            SharedString.McnRunningRate,
                            SharedString.MachiningCycle,
                            SharedString.MachiningCycleTime,
                            SharedString.MachiningAverage,
                            SharedString.MachiningCycle,
                            SharedString.MachiningCycleTime,
                            SharedString.MachiningMedian);//サイクル名
            sb.AppendLine();
            /*マシニング記録サービスクラス取得*/
            MachiningRecordService mcnRecSvc = new MachiningRecordService(
                PageItem.MachineId,
                PageItem.StartDateTime, PageItem.EndDateTime,
                PageItem.SpanTime);

            /*マシニング記録情報取得*/
            MachiningRecordContext mcnRecord = null;
            // A null context skips all data rows, leaving the title and header only.
            mcnRecord = mcnRecSvc.GetProgramMachiningRecord();

            if (mcnRecord != null)
            {
                DateTimeStringService dtSvc = new DateTimeStringService();
                foreach (var records in mcnRecord.MachiningRecords)
                {
                    /*マシニング記録情報文字列を取得*/
                    sb.Append(dtSvc.GetDateTimeString(records.Start_time, true, false));
                    sb.Append(',');
                    sb.Append(dtSvc.GetWeekString(records.Start_time));
                    sb.Append(',');
                    sb.Append(dtSvc.GetDateTimeString(records.End_time, true, false));
                    sb.Append(',');
                    sb.Append(dtSvc.GetWeekString(records.End_time));
                    sb.Append(',');
                    // Program names are quoted when they contain a comma.
                    sb.Append(GetCSVFieldString(records.work_name));//プログラム名
                    sb.Append(',');
                    sb.Append(records.CurrentResult.Actual);
                    sb.Append(',');
                    sb.Append(records.CurrentResult.Defective);
                    sb.Append(',');
                    // Running time is hours:minutes:seconds with days folded into hours, e.g. 1
                    // day 2 h 5 min 7 s becomes 26:5:7. The cycle-time average and median below
                    // also add tenths of a second.
                    sb.Append(DisplayTimeSpan(records.CurrentResult.RunningTime, false, true, false));
                    sb.Append(',');
                    // The format 0.## keeps up to two decimals and drops trailing zeros: 87.456
                    // gives 87.46 and 90.0 gives 90.
                    sb.Append(records.CurrentResult.GetRunningRate().ToString("0.##"));
                    sb.Append(',');
                    sb.Append(DisplayTimeSpan(records.CurrentResult.CycleTimeAvg, false, true, true));
                    sb.Append(',');
                    sb.Append(DisplayTimeSpan(records.CurrentResult.CycleTimeMed, false, true, true));
                    sb.AppendLine();
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// マシニング記録盛込文字列を取得
        /// </summary>
        /// <returns>マシニング記録盛込並べ替え済文字列 マシニング記録項目文字列</returns>
        protected string GetMachiningDetailDataString(PageConditionItem PageItem)
        {
            /*マシニング記録纏め文字列を作成・取得*/
            StringBuilder sb = new StringBuilder();

            // 表題1行目
            sb.AppendFormat("{0},{1}({2})",
                SharedString.TitleTitle, SharedString.TitleMachiningRecord, SharedString.PrdHistDtTotalTime);
            // The second header row follows: eleven production columns, then six status-time
            // columns, then six percentage columns that reuse placeholders {16} to {23} with (%)
            // appended.
            sb.AppendLine();

            // 表題2行目
            sb.AppendFormat("{0}({1}),{2},{3},{4},{5},{6},{7},{8},{9},{10}{11}{12},{13}{14}{15},{16},{17}{18},{19},{20}{21},{22},{23},{16}(%),{17}{18}(%),{19}(%),{20}{21}(%),{22}(%),{23}(%)",
                            SharedString.McnProgramName,
                            SharedString.McnComment,
                            SharedString.DatetimeStartDayTime,
                            SharedString.DatetimeStartWeek,
                            SharedString.DatetimeEndDayTime,
                            SharedString.DatetimeEndWeek,
                            SharedString.McnActual,
                            SharedString.McnDefective,
                            SharedString.McnRunningTime,
                            SharedString.McnRunningRate,
                            SharedString.MachiningCycle,
                            SharedString.MachiningCycleTime,
                            SharedString.MachiningAverage,
                            SharedString.MachiningCycle,
                            SharedString.MachiningCycleTime,
                            SharedString.MachiningMedian,
                            SharedString.NCStatus20,
                            SharedString.NCStatus10,
                            SharedString.NCStatus11s,
                            SharedString.NCStatus10,
                            SharedString.NCStatus0,
                            SharedString.NCStatus1s,
                            SharedString.NCStatus0,
                            SharedString.NCStatusNo);
            sb.AppendLine();

            /*マシニング記録サービスクラス取得*/
            MachiningRecordService mcnRecSvc = new MachiningRecordService(
                PageItem.MachineId,
                PageItem.StartDateTime, PageItem.EndDateTime,
                PageItem.SpanTime);

            MachiningRecordContext mcnRecord = null;
            // Records are fetched once. For each record, a separate status query below covers
            // exactly that record's start-to-end window.
            mcnRecord = mcnRecSvc.GetProgramMachiningRecord();

            NCStatusRecordContext stsRcd;
            MachiningRecordDetail mcnRcdDtl = new MachiningRecordDetail();
            mcnRcdDtl.mcnRcd = mcnRecord;
            // j numbers each status context in record order, and stsRcds is filled in that same
            // order, so stsRcds[i] belongs to MachiningRecords[i] in the writing loop.
            short j = 0;

            if (mcnRecord != null)
            foreach(var mcnRcd in mcnRecord.MachiningRecords)
            {
                NCStatusRecordService statusService = new NCStatusRecordService(PageItem.MachineId, mcnRcd.Start_time, mcnRcd.End_time);
                // GetStatusRecord(false) is the same call the status page makes; its
                // NCStatusRecordRates supply the time and share per status code for this window.
                stsRcd = statusService.GetStatusRecord(false);
                stsRcd.RecordId = j;
                j++;
                mcnRcdDtl.stsRcds.Add(stsRcd);
            }

            if (mcnRcdDtl.mcnRcd != null)
            {
                DateTimeStringService dtSvc = new DateTimeStringService();
                for (int i = 0 ; i < mcnRcdDtl.mcnRcd.MachiningRecords.Count; i++)
                {
                    MachiningRecord mcnRecord1 = mcnRcdDtl.mcnRcd.MachiningRecords[i];
                    NCStatusRecordContext statusRecordContext = mcnRcdDtl.stsRcds[i];
                    /*プログラム名、生産コメント*/
                    sb.Append(GetCSVFieldString(mcnRecord1.work_name));
                    sb.Append(',');
                    /*生産開始年月日、曜日*/
                    sb.Append(dtSvc.GetDateTimeString(mcnRecord1.Start_time, true, false));
                    sb.Append(',');
                    sb.Append(dtSvc.GetWeekString(mcnRecord1.Start_time));
                    sb.Append(',');
                    /*生産終了年月日、曜日*/
                    sb.Append(dtSvc.GetDateTimeString(mcnRecord1.End_time, true, false));
                    sb.Append(',');
                    sb.Append(dtSvc.GetWeekString(mcnRecord1.End_time));
                    sb.Append(',');
                    /*生産結果*/
                    sb.Append(mcnRecord1.CurrentResult.Actual);
                    sb.Append(',');
                    sb.Append(mcnRecord1.CurrentResult.Defective);
                    sb.Append(',');
                    sb.Append(DisplayTimeSpan(mcnRecord1.CurrentResult.RunningTime, false, true, false));
                    sb.Append(',');
                    sb.Append(mcnRecord1.CurrentResult.GetRunningRate().ToString("0.##"));
                    sb.Append(',');
                    sb.Append(DisplayTimeSpan(mcnRecord1.CurrentResult.CycleTimeAvg, false, true, true));
                    sb.Append(',');
                    sb.Append(DisplayTimeSpan(mcnRecord1.CurrentResult.CycleTimeMed, false, true, true));

                    // nsStatus holds the status code of the current column; nsRate holds the
                    // percentage written in the second block.
                    short nsStatus = -1;//-1:なし, 0:停止 1:異常 10:切削     11:空転     20:も完全停止
                    double nsRate  = 0;
                    // k from 0 to 5 maps to codes 20, 11, 10, 1, 0 and -1, which fixes the column
                    // order regardless of the order of the rate entries. Each column writes its
                    // comma first, so a code with no rate entry leaves an empty cell.
                    for ( short k = 0; k <= 5; k++)
                    {
                        sb.Append(',');
                        switch (k)
                        {
                            case 0:
                                nsStatus = 20;
                                break;
                            case 1:
                                nsStatus = 11;
                                break;
                            case 2:
                                nsStatus = 10;
                                break;
                            case 3:
                                nsStatus = 1;
                                break;
                            case 4:
                                nsStatus = 0;
                                break;
                            default:
                                nsStatus = -1;
                                break;
                        }
                        foreach(var statusRecord in statusRecordContext.NCStatusRecordRates)
                        {
                            if(statusRecord.C_status == nsStatus)
                            {
                                // Times use the days form d:h:m:s, e.g. 1 day 2 h 3 min 4 s
                                // becomes 1:2:3:4.
                                sb.Append(DisplayTimeSpan(statusRecord.status_time, true, true, false));
                            }
                        }
                    }

                    // A second pass over the same six codes writes each share as a percentage, in
                    // the same column order.
                    for (short k = 0; k <= 5; k++)
                    {
                        sb.Append(',');
                        switch (k)
                        {
                            case 0:
                                nsStatus = 20;
                                break;
                            case 1:
                                nsStatus = 11;
                                break;
                            case 2:
                                nsStatus = 10;
                                break;
                            case 3:
                                nsStatus = 1;
                                break;
                            case 4:
                                nsStatus = 0;
                                break;
                            default:
                                nsStatus = -1;
                                break;
                        }
                        foreach (var statusRecord in statusRecordContext.NCStatusRecordRates)
                        {
                            if (statusRecord.C_status == nsStatus)
                            {
                                // status_propotion is a fraction, so 0.4567 becomes 45.67.
                                nsRate = statusRecord.status_propotion * 100;
                                sb.Append(nsRate.ToString("0.##"));
                            }
                        }
                    }
                    sb.AppendLine();
                }
            }

            return sb.ToString();

        }

        /// <summary>
        /// 複数台マシニング記録項目文字列を取得
        /// </summary>
        /// <returns>マシニング記録項目文字列</returns>
        protected string GetPluralMachiningDataString(PageConditionItem PageItem)
        {
            /*マシニング記録項目文字列を作成・取得*/
            StringBuilder sb = new StringBuilder();

            // 表題
            sb.AppendFormat("{0},{1}", SharedString.TitleTitle, SharedString.TitleMachiningRecord);
            sb.AppendLine();

            // Same eleven cells as the single-machine header plus a leading machine-name cell,
            // twelve in all.
            sb.AppendFormat("{0},{1},{2},{3},{4},{5}({6}),{7},{8},{9},{10},{11}{12}{13},{14}{15}{16}",
                            SharedString.McnName,
                            SharedString.DatetimeStartDayTime,
                            SharedString.DatetimeStartWeek,
                            SharedString.DatetimeEndDayTime,
                            SharedString.DatetimeEndWeek,
                            SharedString.McnProgramName,
                            SharedString.McnComment,
                            SharedString.McnActual,
                            SharedString.McnDefective,
                            SharedString.McnRunningTime,
                            SharedString.McnRunningRate,
                            SharedString.MachiningCycle,
                            SharedString.MachiningCycleTime,
                            SharedString.MachiningAverage,
                            SharedString.MachiningCycle,
                            SharedString.MachiningCycleTime,
                            SharedString.MachiningMedian);
            sb.AppendLine();

            /*生産計画サービスクラス取得*/
            PluralMachiningRecordService pMachiningService = new PluralMachiningRecordService();
            /*プログラム毎のマシニング記録取得*/
            List<MachiningRecordContext> mcnRecordList = null;
            // Returns one record context per machine in the groups; rows are written machine by
            // machine in list order.
            mcnRecordList = pMachiningService.GetProgramMachiningRecordList(
                PageItem.StartDateTime,
                PageItem.EndDateTime,
                PageItem.SpanTime,
                PageItem.Group1Name,
                PageItem.Group2Name);

            if(mcnRecordList != null)
            {
                DateTimeStringService dtSvc = new DateTimeStringService();
                /* マシニング記録情報文字列を取得 */
                foreach (var reclst in mcnRecordList)
                {
                    foreach (var rec in reclst.MachiningRecords)
                    {
                        // The machine name is taken from each record and written as stored.
                        sb.Append(rec.machine_name);
                        sb.Append(',');
                        sb.Append(dtSvc.GetDateTimeString(rec.Start_time, true, false));
                        sb.Append(',');
                        sb.Append(dtSvc.GetWeekString(rec.Start_time));
                        sb.Append(',');
                        sb.Append(dtSvc.GetDateTimeString(rec.End_time, true, false));
                        sb.Append(',');
                        sb.Append(dtSvc.GetWeekString(rec.End_time));
                        sb.Append(',');
                        sb.Append(GetCSVFieldString(rec.work_name));
                        sb.Append(',');
                        sb.Append(rec.CurrentResult.Actual);
                        sb.Append(',');
                        sb.Append(rec.CurrentResult.Defective);
                        sb.Append(',');
                        sb.Append(DisplayTimeSpan(rec.CurrentResult.RunningTime, false, true, false));
                        sb.Append(',');
                        sb.Append(rec.CurrentResult.GetRunningRate().ToString("0.##"));
                        sb.Append(',');
                        sb.Append(DisplayTimeSpan(rec.CurrentResult.CycleTimeAvg, false, true, true));
                        sb.Append(',');
                        sb.Append(DisplayTimeSpan(rec.CurrentResult.CycleTimeMed, false, true, true));
                        sb.AppendLine();
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 加工数項目文字列取得
        /// </summary>
        /// <returns>加工数項目文字列</returns>
        protected string GetProcessingDataString(PageConditionItem PageItem)
        {
            StringBuilder sb = new StringBuilder();
            /*表題文字列作成*/
            sb.AppendFormat("{0},{1}", SharedString.TitleTitle, SharedString.TitleNCProcessing);
            sb.AppendLine();

            // Group row above the column headers. Five commas put the unit-period label at column
            // index 5, over the first Plan column. Seven more put the total label at index 12,
            // over the total Plan column.
            sb.AppendFormat(",,,,,{0},,,,,,,{1},,,,",SharedString.ProcessUnitPeriod, SharedString.ProcessTotal);
            sb.AppendLine();

            // マシニング記録取得
            MachiningRecordService mcnRecSvc = new MachiningRecordService(PageItem.MachineId, PageItem.StartDateTime, PageItem.EndDateTime, PageItem.SpanTime);
            // Each record carries CurrentResult for the period columns and TotalResult for the
            // total columns.
            MachiningRecordContext processRecord = mcnRecSvc.GetMachiningRecordContext();

            /*加工数項目文字列作成*/
            sb.AppendFormat("{0},{1},{2},{3},{4}({5})",
                            SharedString.DatetimeStartDayTime,
                            SharedString.DatetimeStartWeek,
                            SharedString.DatetimeEndDayTime,
                            SharedString.DatetimeEndWeek,
                            SharedString.McnProgramName,
                            SharedString.McnComment);

            // Seven period columns: plan, actual, defective, running time, rate, and the average
            // and median cycle-time labels, each joined into one cell.
            sb.AppendFormat(",{0},{1},{2},{3},{4},{5}{6}{7},{8}{9}{10}",
                SharedString.McnPlan,
                SharedString.McnActual,
                SharedString.McnDefective,
                SharedString.McnRunningTime,
                SharedString.McnRunningRate,
                SharedString.ProcessCycle ,
                SharedString.ProcessCycleTime ,
                SharedString.ProcessAverage ,
                SharedString.ProcessCycle ,
                SharedString.ProcessCycleTime ,
                SharedString.ProcessMedian 
                );

            // Five total columns with no cycle-time cells, so each row has 5 + 7 + 5 = 17 cells.
            sb.AppendFormat(",{0},{1},{2},{3},{4}",
                SharedString.McnPlan,
                SharedString.McnActual,
                SharedString.McnDefective,
                SharedString.McnRunningTime,
                SharedString.McnRunningRate
                );
            sb.AppendLine();

            if (processRecord != null)
            {
                DateTimeStringService dtSvc = new DateTimeStringService();
                foreach(var record in processRecord.MachiningRecords)
                {
                    // tm is reused for start and then end, so each gets a date-time cell and a
                    // weekday cell.
                    var tm = record.Start_time;
                    sb.Append(dtSvc.GetDateTimeString(tm,true, false));
                    sb.Append(',');
                    sb.Append(dtSvc.GetWeekString(tm));
                    sb.Append(',');

                    tm = record.End_time;
                    sb.Append(dtSvc.GetDateTimeString(tm, true, false));
                    sb.Append(',');
                    sb.Append(dtSvc.GetWeekString(tm));
                    sb.Append(',');

                    sb.Append(GetCSVFieldString(record.work_name));
                    sb.Append(',');

                    sb.Append(record.CurrentResult.Plan);
                    sb.Append(',');
                    sb.Append(record.CurrentResult.Actual);
                    sb.Append(',');
                    sb.Append(record.CurrentResult.Defective);
                    sb.Append(',');
                    sb.Append(DisplayTimeSpan(record.CurrentResult.RunningTime, false, true, false));
                    sb.Append(',');
                    sb.Append(record.CurrentResult.GetRunningRate().ToString("0.##"));
                    sb.Append(',');
                    sb.Append(DisplayTimeSpan(record.CurrentResult.CycleTimeAvg, false, true, true));
                    sb.Append(',');
                    sb.Append(DisplayTimeSpan(record.CurrentResult.CycleTimeMed, false, true, true));
                    sb.Append(',');
                    // The total columns repeat plan, actual, defective, running time and rate,
                    // taken from TotalResult.
                    sb.Append(record.TotalResult.Plan);
                    sb.Append(',');
                    sb.Append(record.TotalResult.Actual);
                    sb.Append(',');
                    sb.Append(record.TotalResult.Defective);
                    sb.Append(',');
                    sb.Append(DisplayTimeSpan(record.TotalResult.RunningTime, false, true, false));
                    sb.Append(',');
                    sb.Append(record.TotalResult.GetRunningRate().ToString("0.##"));

                    sb.AppendLine();

                }
            }

            return sb.ToString();
        }


        /// <summary>
        /// 複数台加工数項目文字列取得
        /// </summary>
        /// <returns>加工数項目文字列</returns>
        protected string GetPluralProcessingDataString(PageConditionItem PageItem)
        {
            // Builds a transposed table in which each time period is a column and each machine
            // contributes thirteen labelled rows; sRt accumulates the finished text.
            string sRt = "";

            /*加工数タイトル文字列作成*/
            StringBuilder[] sbt = new StringBuilder[4];
            // Four header rows: start date-time, start weekday, end date-time and end weekday.
            for (int i = 0; i < 4; i++)
            {
                sbt[i] = new StringBuilder();
            }

            /*加工数内容文字列作成*/
            StringBuilder[] sbd = new StringBuilder[13];
            // Thirteen data rows per machine, indexed by the Rec values below, which must stay
            // within 0 to 12.
            for (int i = 0; i < 13; i++)
            {
                sbd[i] = new StringBuilder();
            }

            /*表題文字列作成*/
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0},{1}", SharedString.TitleTitle, SharedString.TitleNCProcessing);
            sb.AppendLine();
            // sRt starts with the title rows; everything else is added after each machine is
            // complete.
            sRt = sb.ToString();

            /*生産計画サービスクラス取得*/
            PluralMachiningRecordService pMachiningService = new PluralMachiningRecordService();
            /*プログラム毎のマシニング記録取得*/
            List<MachiningRecordContext> mcnRecordList = null;
            mcnRecordList = pMachiningService.GetMachiningRecordList(
                PageItem.StartDateTime,
                PageItem.EndDateTime,
                PageItem.SpanTime,
                PageItem.Group1Name,
                PageItem.Group2Name);

            // A null list leaves only the title rows.
            if(mcnRecordList != null)
            {
                /*表題作成*/
                sbt[0].AppendFormat("{0},{1}",
                            SharedString.McnName,
                            SharedString.DatetimeStartDayTime);
                // The first header row has two leading cells (machine-name label and start label).
                // The other three start with an empty cell, so every label sits in the second
                // column, like the data-row labels.
                sbt[1].AppendFormat(",{0}", SharedString.DatetimeStartWeek);
                sbt[2].AppendFormat(",{0}", SharedString.DatetimeEndDayTime);
                sbt[3].AppendFormat(",{0}", SharedString.DatetimeEndWeek);

                DateTimeStringService dtSvc = new DateTimeStringService();
                bool bfirst = true;
                foreach(var item in mcnRecordList)
                {
                    bool btitle = true;
                    foreach(var row in item.MachiningRecords)
                    {
                        // Period headers are taken from the first machine only, so the columns
                        // assume every machine reports the same periods in the same order.
                        if(bfirst == true)
                        {
                            sbt[0].AppendFormat(",{0}", dtSvc.GetDateTimeString(row.Start_time, true, false));
                            sbt[1].AppendFormat(",{0}", dtSvc.GetWeekString(row.Start_time));
                            sbt[2].AppendFormat(",{0}", dtSvc.GetDateTimeString(row.End_time, true, false));
                            sbt[3].AppendFormat(",{0}", dtSvc.GetWeekString(row.End_time));
                        }

                        // The first record of each machine writes the machine name and row label
                        // into the first two cells of all thirteen rows. A machine with no records
                        // therefore adds thirteen empty lines.
                        if(btitle == true)
                        {
                            sbd[(int)Rec.ProgramName].AppendFormat("{0},{1}({2})",
                                row.machine_name,
                                SharedString.McnProgramName,
                                SharedString.McnComment);
                            sbd[(int)Rec.CurrentPlan].AppendFormat("{0},{1}[{2}]",
                                row.machine_name,
                                SharedString.ProcessUnitPeriod,
                                SharedString.McnPlan);
                            sbd[(int)Rec.CurrentActual].AppendFormat("{0},{1}[{2}]",
                                row.machine_name,
                                SharedString.ProcessUnitPeriod,
                                SharedString.McnActual);
                            sbd[(int)Rec.CurrentDefective].AppendFormat("{0},{1}[{2}]",
                                row.machine_name,
                                SharedString.ProcessUnitPeriod,
                                SharedString.McnDefective);
                            sbd[(int)Rec.RunningTime].AppendFormat("{0},{1}[{2}]",
                                row.machine_name,
                                SharedString.ProcessUnitPeriod,
                                SharedString.McnRunningTime);
                            sbd[(int)Rec.RunningRate].AppendFormat("{0},{1}[{2}]",
                                row.machine_name,
                                SharedString.ProcessUnitPeriod,
                                SharedString.McnRunningRate);
                            sbd[(int)Rec.CycleTime].AppendFormat("{0},{1}[{2}{3}{4}]",
                                row.machine_name,
                                SharedString.ProcessUnitPeriod,
                                SharedString.ProcessCycle,
                                SharedString.ProcessCycleTime,
                                SharedString.ProcessAverage);
                            sbd[(int)Rec.CycleTimeWeighted].AppendFormat("{0},{1}[{2}{3}{4}]",
                                row.machine_name,
                                SharedString.ProcessUnitPeriod,
                                SharedString.ProcessCycle,
                                SharedString.ProcessCycleTime,
                                SharedString.ProcessMedian);
                            sbd[(int)Rec.TotalPlan].AppendFormat("{0},{1}[{2}]",
                                row.machine_name,
                                SharedString.ProcessTotal,
                                SharedString.McnPlan);
                            sbd[(int)Rec.TotalActual].AppendFormat("{0},{1}[{2}]",
                                row.machine_name,
                                SharedString.ProcessTotal,
                                SharedString.McnActual);
                            sbd[(int)Rec.TotalDefective].AppendFormat("{0},{1}[{2}]",
                                row.machine_name,
                                SharedString.ProcessTotal,
                                SharedString.McnDefective);
                            sbd[(int)Rec.TotalRunningTime].AppendFormat("{0},{1}[{2}]",
                                row.machine_name,
                                SharedString.ProcessTotal,
                                SharedString.McnRunningTime);
                            sbd[(int)Rec.TotalRunningRate].AppendFormat("{0},{1}[{2}]",
                                row.machine_name,
                                SharedString.ProcessTotal,
                                SharedString.McnRunningRate);

                            btitle = false;
                        }
                        // Each record then adds one cell to each of the thirteen rows, in period
                        // order.
                        sbd[(int)Rec.ProgramName].AppendFormat(",{0}", GetCSVFieldString(row.work_name));
                        sbd[(int)Rec.CurrentPlan].AppendFormat(",{0}", row.CurrentResult.Plan);
                        sbd[(int)Rec.CurrentActual].AppendFormat(",{0}", row.CurrentResult.Actual);
                        sbd[(int)Rec.CurrentDefective].AppendFormat(",{0}", row.CurrentResult.Defective);
                        sbd[(int)Rec.RunningTime].AppendFormat(",{0}", DisplayTimeSpan(row.CurrentResult.RunningTime, false, true, false));
                        sbd[(int)Rec.RunningRate].AppendFormat(",{0}", row.CurrentResult.GetRunningRate().ToString("0.##"));
                        sbd[(int)Rec.CycleTime].AppendFormat(",{0}", DisplayTimeSpan(row.CurrentResult.CycleTimeAvg, false, true, true));
                        // The CycleTimeWeighted row is filled with the median cycle time, matching
                        // its median label.
                        sbd[(int)Rec.CycleTimeWeighted].AppendFormat(",{0}", DisplayTimeSpan(row.CurrentResult.CycleTimeMed, false, true, true));
                        sbd[(int)Rec.TotalPlan].AppendFormat(",{0}", row.TotalResult.Plan);
                        sbd[(int)Rec.TotalActual].AppendFormat(",{0}", row.TotalResult.Actual);
                        sbd[(int)Rec.TotalDefective].AppendFormat(",{0}", row.TotalResult.Defective);
                        sbd[(int)Rec.TotalRunningTime].AppendFormat(",{0}", DisplayTimeSpan(row.TotalResult.RunningTime, false, true, false));
                        sbd[(int)Rec.TotalRunningRate].AppendFormat(",{0}", row.TotalResult.GetRunningRate().ToString("0.##"));
                    }
                    // Header rows are emitted once, after the first machine, so they come before
                    // all data rows even though they are built during that machine's loop.
                    if(bfirst == true)
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            sbt[i].AppendLine();
                            sRt = sRt + sbt[i].ToString();
                        }
                        bfirst = false;
                    }
                    // Rows are flushed and cleared after every machine, so each machine's thirteen
                    // rows appear together and the builders start empty for the next machine.
                    for (int i = 0; i < 13; i++)
                    {
                        sbd[i].AppendLine();
                        sRt = sRt + sbd[i].ToString();
                        sbd[i].Clear();
                    }
                }
            }
            return sRt;
        }

        /// <summary>
        /// NCステータス項目文字列を取得
        /// </summary>
        /// <returns>NCステータス項目文字列</returns>
        protected string GetStatusDataString(PageConditionItem PageItem)
        {
            StringBuilder sb = new StringBuilder();
            int i;
            // rowset is the number of alarm-message columns in the history table; each history
            // item must carry at least that many almString entries.
            int rowset = 3;

            /*NCステータスサービスクラス取得*/
            NCStatusRecordService ncStatusSvc = new NCStatusRecordService(PageItem.MachineId, PageItem.StartDateTime, PageItem.EndDateTime);

            /*NCステータス情報取得*/
            NCStatusRecordContext ncStatusRecord = ncStatusSvc.GetStatusRecord(false);

            // Both stored power values are divided by 1000, and the emissions cell is their
            // product. For example, C_pwrinteg 12500 and C_coeco2 500 give 12.50 and 12.5 times
            // 0.5 = 6.25.
            DateTimeStringService dtSvc = new DateTimeStringService();

            //consumtion = cumulative power usage (kW)
            double consumtion = ncStatusRecord != null ? (double)ncStatusRecord.PowerIncrese.C_pwrinteg / 1000 : 0;
            //co2 = cumulative CO2 emissions (kg)
            double co2 = ncStatusRecord != null ? (double)ncStatusRecord.PowerIncrese.C_coeco2 / 1000 : 0;

            //累計電力使用量
            sb.AppendFormat("{0},{1}", SharedString.PowerConsumption +" (kWh)", consumtion.ToString("0.00"));
            sb.AppendLine();
            // The consumption and emission rows plus the seven blank rows below make nine rows,
            // the same count SetMiddleArea writes for other pages.
            sb.AppendFormat("{0},{1}", "CO2"+SharedString.Emissions + " (kg-CO2)", (consumtion * co2).ToString("0.00"));
            sb.AppendLine();

            for (i = 0; i < 7; i++)
            {
                sb.AppendLine();
            }

            //積み上げ縦棒グラフの残り
            //タイトル
            sb.AppendFormat("{0},{1}", SharedString.TitleTitle, SharedString.TitleNCStatusRecord);
            // Legend row: each status code is followed by its label, all in one cell because no
            // commas are written.
            sb.AppendLine();

            //app_label
            sb.AppendFormat("20:{0} 11:{1} 10:{2} 1:{3} 0:{4} -1:{5}",
                            SharedString.NCStatus20,
                            SharedString.NCStatus11,
                            SharedString.NCStatus10,
                            SharedString.NCStatus1,
                            SharedString.NCStatus0,
                            SharedString.NCStatusNo);
            sb.AppendLine();

            //app_statrcd(表題)
            sb.AppendFormat(",{0}", SharedString.StsrecPieChart);
            sb.AppendLine();

            //C_status はステータス番号です
            //app_nsstatistics
            //なぜか２列空ける
            sb.AppendFormat(",,{0},{1},{2},{3}",
                            SharedString.CsvStatusNumber,
                            SharedString.CsvStatusName,
                            SharedString.DatetimeTimeSpanHours,
                            SharedString.CsvStatusRatio);
            sb.AppendLine();

            /*NCステータス統計文字列を作成・取得*/
            if (ncStatusRecord != null)
            {
                double rate = 0;
                // One row per status code, in the order the service returns them: code, label,
                // time as h:m:s with days folded into hours, and percentage.
                foreach (var statusRate in ncStatusRecord.NCStatusRecordRates)
                {
                    rate = statusRate.status_propotion * 100;

                    sb.AppendFormat(",,{0},{1},{2},{3}",
                        statusRate.C_status.ToString(), //C_status はステータス番号です
                        statusRate.GetStatuLabel(),
                        DisplayTimeSpan(statusRate.status_time, false, true, false),
                        rate.ToString("0.##"));
                    sb.AppendLine();
                }
            }else
            {
                // Without a record, six blank rows stand in for the status rows before the spacer
                // below.
                for (int j = 0; j < 6; j++)
                {
                    sb.AppendLine();
                }
            }

            // Five spacer rows separate the statistics from the history table.
            for (i = 0; i < 5; i++)
            {
                sb.AppendLine();
            }

            //表題
            sb.AppendFormat(",{0}", SharedString.TitleNCStatusRecord);
            sb.AppendLine();


            sb.AppendFormat("{0},{1},{2},{3},{4},{5}",
                            SharedString.DatetimeDayTime,
                            SharedString.DatetimeWeek,
                            SharedString.CsvStatusNumber, //app_count(app_sts)
                            SharedString.CsvStatusName, //app_sts
                            SharedString.DatetimeTimeSpanHours,
                            SharedString.CsvStatusRatio);

            // The 1-based column number fills the {0} placeholder of CsvStatusAlmMsg, giving
            // numbered headers 1 to 3.
            for (i = 0; i < rowset; i++)
            {
                sb.AppendFormat(",");//英語だと、Cellに,が入らない時がある。
                sb.AppendFormat(SharedString.CsvStatusAlmMsg,(i+1));
            }
            sb.AppendLine();

            /*NCステータス統計文字列を作成・取得*/
            if (ncStatusRecord != null)
            {
                double rate = 0;
                // One row per status record: time, weekday, code, label, duration, percentage,
                // then the alarm texts.
                foreach (var statusItem in ncStatusRecord.NCStatusRecords)
                {
                    sb.Append(dtSvc.GetDateTimeString(statusItem.C_time, true, false));
                    sb.Append(',');
                    sb.Append(dtSvc.GetWeekString(statusItem.C_time));
                    sb.Append(',');
                    sb.Append(statusItem.C_status.ToString());
                    sb.Append(',');
                    sb.Append(statusItem.GetStatuLabel());
                    sb.Append(',');
                    sb.Append(DisplayTimeSpan(statusItem.status_time, false, true, false));
                    sb.Append(',');
                    rate = statusItem.status_propotion * 100;
                    sb.Append(rate.ToString("0.##"));

                    for (i = 0; i < rowset; i++)
                    {
                        sb.Append(',');
                        // Line breaks inside an alarm text become a single backslash, so the
                        // message stays in one CSV row.
                        sb.Append(GetCSVFieldString(statusItem.almString[i].Replace("\n","\\")));//app_rcnh1～app_rcnh3
                    }
                    sb.AppendLine();
                }
            }
            return sb.ToString();

        }


        /// <summary>
        /// 複数台NCステータス項目文字列を取得
        /// </summary>
        /// <returns>NCステータス項目文字列</returns>
        protected string GetPluralStatusDataString(PageConditionItem PageItem)
        {
            StringBuilder sb = new StringBuilder();

            //app_statrcd(表題)
            sb.AppendFormat("{0},{1}", SharedString.TitleTitle, SharedString.TitleNCStatusRecord);
            sb.AppendLine();



            /*NCステータスサービスクラス取得*/
            PluralNCStatusRecordService pNCStatusService = new PluralNCStatusRecordService();
            /*NCステータス情報リスト取得*/
            List<NCStatusRecordContextPlus> ncStatusList = pNCStatusService.GetNCStatusRecordList(PageItem.StartDateTime, PageItem.EndDateTime, PageItem.Group1Name, PageItem.Group2Name);

            //ステータス番号行
            sb.AppendFormat("{0},20,11,10,1,0,-1", SharedString.CsvStatusNumber);
            sb.AppendLine();

            //列ヘッダー
            sb.AppendFormat("{0},{1},{2},{3},{4},{5},{6},{7},{8}",
                SharedString.McnName,
                SharedString.NCStatus20,
                SharedString.NCStatus11,
                SharedString.NCStatus10,
                SharedString.NCStatus1,
                SharedString.NCStatus0,
                SharedString.NCStatusNo,
                SharedString.PowerConsumption +" (kWh)",
                "CO2 "+SharedString.Emissions + " (kg-CO2)"
                );
            sb.AppendLine();

            //行データ
            foreach (NCStatusRecordContextPlus item in ncStatusList)
            {

                // Each machine row holds the name, the six status percentages, then consumption
                // and emissions.
                sb.Append(item.NCStatusRecordContext.machineName.macine_name);
                double rate = 0;

                //ステータス番号
                short ncStatus = -1;
                //ステータス格納順を固定

                for (short j = 0; j <= 5; j++)
                {
                    // j from 0 to 5 maps to codes 20, 11, 10, 1, 0 and -1, matching the code row
                    // written above; each matching rate entry adds one cell.
                    switch (j)
                    {
                        case 0:
                            ncStatus = 20;//完全稼働
                            break;
                        case 1:
                            ncStatus = 11;
                            break;
                        case 2:
                            ncStatus = 10;
                            break;
                        case 3:
                            ncStatus = 1;//異常停止
                            break;
                        case 4:
                            ncStatus = 0;//停止
                            break;
                        default:
                            ncStatus = -1;
                            break;
                    }
                    sb.Append(',');
                    foreach (NCStatusRecord statusItem in item.NCStatusRecordContext.NCStatusRecordRates)
                    {
                        if (statusItem.C_status == ncStatus)
                        {
                            // Shares are fractions scaled to percent, e.g. 0.25 becomes 25.
                            rate = statusItem.status_propotion * 100;
                            string val = rate.ToString("0.##");
                            sb.Append(val);
                        }
                    }
                }

                //final accumulated power consumption(kW)
                //最終累計の電力使用量(kW)
                double consumtion = (double)item.NCStatusRecordContext.PowerIncrese.C_pwrinteg / 1000;
                //CO2 emissions (kg)
                double co2 = (double)item.NCStatusRecordContext.PowerIncrese.C_coeco2 / 1000;

                // Same arithmetic as the single-machine page: both stored values are divided by
                // 1000, the second cell is their product, and both use two decimals.
                sb.AppendFormat(",{0},{1}", consumtion.ToString("0.00"),(consumtion*co2).ToString("0.00"));
                sb.AppendLine();

            }

            return sb.ToString();
        }

        /// <summary>
        /// アラーム解析項目文字列を作成
        /// </summary>
        /// <returns>アラーム解析項目文字列</returns>
        protected string GetAlertDataString(PageConditionItem PageItem)
        {
            StringBuilder sb = new StringBuilder();

            // 表題
            sb.AppendFormat("{0},{1}", SharedString.TitleTitle, SharedString.TitleAlarmAnalysis);
            // The summary header has six cells; the count-rate and time-rate labels are each
            // joined with their unit.
            sb.AppendLine();

            // アラーム解析
            sb.AppendFormat("{0},{1},{2},{3}{4},{5},{6}{7}",
                SharedString.McnAlarm,
                SharedString.McnMessage,
                SharedString.AlertCount,
                SharedString.AlertCountRate, SharedString.UnitRate,
                SharedString.AlertTime,
                SharedString.AlertTimeRate, SharedString.UnitRate);
            sb.AppendLine();

            /*NCアラームサービス取得*/
            NCAlertRecordService alertRecSvc = new NCAlertRecordService();

            List<NCAlertStatus> summaryList;
            List<NCAlertTmpStatus> recordList;
            int getCnt = 0; // 現在はOneTimeのみ
            // The service fills both out lists and returns a result code. Only a result of 1 lets
            // either list be written, so any other value leaves both sections with headers only.
            int dataCnt = alertRecSvc.GetNCAlertRecordList(PageItem.StartDateTime, PageItem.EndDateTime, PageItem.MachineId, PageItem.Group1Name, PageItem.Group2Name, getCnt, out summaryList, out recordList);

            // アラーム記録概要
            if(dataCnt == 1)
            {
                // One summary row per alarm kind: kind, message, count, count share, total time as
                // h:m:s and time share.
                foreach (var item in summaryList)
                {
                    sb.Append(item.Kind);
                    sb.Append(',');
                    sb.Append(GetCSVFieldString(item.Msg == null ? null : item.Msg.Replace("\r", "").Replace("\n", "\\")));
                    sb.Append(',');
                    sb.Append(item.Count);
                    sb.Append(',');
                    sb.Append(item.C_percent);
                    sb.Append(',');
                    sb.Append(DisplayTimeSpan(item.Period, false, true, false));
                    sb.Append(',');
                    sb.Append(item.P_percent);
                    sb.AppendLine();
                }
            }


            // 表題
            sb.AppendLine();
            // The alarm list section always follows after a blank row, whether or not data came
            // back.
            sb.AppendFormat("{0},{1}", SharedString.TitleTitle, SharedString.TitleAlarmList);
            sb.AppendLine();

            // アラームリスト
            sb.AppendFormat("{0},{1},{2},{3},{4},{5}",
                SharedString.McnName,
                SharedString.McnAlarm,
                SharedString.McnMessage,
                SharedString.GenerationDatetime, SharedString.DatetimeWeek,
                SharedString.AlertTime);
            sb.AppendLine();

            if(dataCnt == 1)
            {
                DateTimeStringService dtSvc = new DateTimeStringService();
                foreach (var item in recordList)
                {
                    // One row per alarm occurrence: machine name, identifier, message, occurrence
                    // time, weekday and duration.
                    sb.Append(item.C_machine_name);
                    sb.Append(',');
                    sb.Append(item.C_almident);
                    sb.Append(',');
                    sb.Append(GetCSVFieldString(item.C_almmsg == null ? null : item.C_almmsg.Replace("\r", "").Replace("\n", "\\")));
                    sb.Append(',');
                    sb.Append(dtSvc.GetDateTimeString(item.C_date, true, false));
                    sb.Append(',');
                    sb.Append(dtSvc.GetWeekString(item.C_date));
                    sb.Append(',');
                    sb.Append(DisplayTimeSpan(item.C_period, false, true, false));
                    sb.AppendLine();
                }
            }

            return sb.ToString();
        }



        /// <summary>
        /// 稼動履歴項目文字列を作成
        /// </summary>
        /// <param name="PageItem">ページ条件</param>
        /// <param name="PageNo">ページ番号</param>
        /// <returns>稼動履歴項目文字列</returns>
        protected string GetOperationDataString(PageConditionItem PageItem, int PageNo)
        {
            StringBuilder sb = new StringBuilder();
            string rt = "";
            int noPage = PageNo;


            /*稼働履歴サービスクラス取得*/
            operationRecordService operationSvc = new operationRecordService();
            // The page title info defines both the title and the variable columns. When the
            // service returns null for this page, an empty string is returned and the file holds
            // only the header block.
            operationTitle titleInfo = operationSvc.GetPageTitleInfo(noPage);
            if (titleInfo == null)
            {
                return rt;
            }

            // 表題
            sb.AppendFormat("{0},{1}", SharedString.TitleTitle, titleInfo.PageTitle);
            sb.AppendLine();

            // 稼働履歴
            sb.AppendFormat("{0},{1}", SharedString.DatetimeDayTime, SharedString.DatetimeWeek);
            // One header cell per configured item, in the same order the value loop below reads
            // them.
            foreach (var item in titleInfo.ItemTitle)
            {
                sb.AppendFormat(",{0}", item.ItemName);
            }
            sb.AppendLine();

            /*稼働履歴取得*/
            List<operation> recordList = operationSvc.GetOperationList(PageItem.MachineId, PageItem.StartDateTime, PageItem.EndDateTime, noPage);
            // Records for the machine, range and page; a null list leaves the header rows only.
            if (recordList != null)
            {
                DateTimeStringService dtSvc = new DateTimeStringService();
                foreach (var record in recordList)
                {
                    sb.Append(dtSvc.GetDateTimeString(record.C_time, true, false));
                    sb.Append(',');
                    sb.Append(dtSvc.GetWeekString(record.C_time));

                    foreach (var titleItem in titleInfo.ItemTitle)
                    {
                        // Each item's number selects a property by name, e.g. ItemNo 3 reads
                        // C_user_data3. A number with no such property gives a null PropertyInfo,
                        // and GetValue then throws.
                        var PropName = "C_user_data" + titleItem.ItemNo.ToString();
                        var P = typeof(operation).GetProperty(PropName);
                        var value1 = P.GetValue(record);

                        // Type 1 items are flags stored as text: exactly true prints Yes, and
                        // anything else, null included, prints No. The cast requires the property
                        // to be a string.
                        if (titleItem.ItemType == 1)
                        {
                            if ((string)value1 == "true")
                            {
                                sb.Append(",Yes");
                            }
                            else
                            {
                                sb.Append(",No");
                            }
                        }
                        else
                        {
                            // Other types are written as the value formats itself; a null value
                            // leaves an empty cell.
                            sb.AppendFormat(",{0}", value1);
                        }
                    }
                    sb.AppendLine();
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// ページ情報項目文字列を作成
        /// </summary>
        /// <returns>ページ情報項目文字列</returns>
        protected string GetPageConditonString(PageConditionItem PageItem, 
            bool BMachineGroup = false, bool BMachineName = false, bool BDateTime = false, bool BSpanTime = false)
        {
            StringBuilder sb = new StringBuilder();

            PageConditionItem pageitem = PageItem;


            DateTimeStringService dtSvc = new DateTimeStringService();

            // A null condition returns an empty string. Otherwise the row count depends on the
            // flags: machine 1, dates 4 or 2, span 1, groups 2, work time 3. That makes eleven
            // rows with dates shown and nine without.
            if (pageitem != null)
            {
                /*マシン名*/
                if (BMachineName)
                {
                    sb.AppendFormat("{0},", SharedString.McnName);//元サイトは日本語
                    // Looks up the machine name or reuses the cached one. For a single machine
                    // this also replaces Group1Name and Group2Name with the registered groups
                    // before the group rows are written.
                    sb.Append(GetMachineName(pageitem.MachineId));
                }

                sb.AppendLine();

                // Start and end are each split into a date row and a time row; the final row's
                // line break is the shared one after the if.
                if (BDateTime)
                {
                    /* 開始日 */
                    sb.AppendFormat("{0},", SharedString.DatetimeStartDay);//元サイトは日本語
                    sb.Append(dtSvc.GetDateString(pageitem.StartDateTime));
                    sb.AppendLine();

                    /* 開始時刻 */
                    sb.AppendFormat("{0},", SharedString.DatetimeStartTime);//元サイトは日本語
                    sb.Append(dtSvc.GetTimeString(pageitem.StartDateTime, false));
                    sb.AppendLine();

                    /* 終了日 */
                    sb.AppendFormat("{0},", SharedString.DatetimeEndDay);//元サイトは日本語
                    sb.Append(dtSvc.GetDateString(pageitem.EndDateTime));
                    sb.AppendLine();

                    /* 終了時刻 */
                    sb.AppendFormat("{0},", SharedString.DatetimeEndTime);//元サイトは日本語
                    sb.Append(dtSvc.GetTimeString(pageitem.EndDateTime, false));
                }
                else
                {
                    sb.AppendLine();
                }

                sb.AppendLine();

                // The span is shown in whole hours: 1 day 6 h gives 30, and minutes are dropped.
                if (BSpanTime)
                {
                    /*表示期間*/
                    sb.AppendFormat("{0},{1}", SharedString.CsvTimeSpan, pageitem.SpanTime.Days * 24 + pageitem.SpanTime.Hours);
                }
                sb.AppendLine();

                // Both group rows are always emitted, blank when the flag is off, so this part
                // always adds two rows.
                if (BMachineGroup)
                {
                    /*グループ１*/
                    sb.AppendFormat("{0},{1}", SharedString.McnGroup, Group1Name);
                    sb.Append("");
                    sb.AppendLine();
                    /*グループ２*/
                    sb.AppendFormat("{0},{1}", SharedString.McnGroup2, Group2Name);
                    sb.Append("");
                    sb.AppendLine();
                }else
                {
                    sb.AppendLine();
                    sb.AppendLine();
                }


                /*稼働時間と休日の情報取得*/
                if (pageitem.MachineId > 0)
                {
                    // Working hours and holidays are written only for a positive machine id;
                    // otherwise three blank rows keep the row count the same.
                    ProgressManagementService progSvc = new ProgressManagementService(pageitem.MachineId);

                    worktime workTime = null;
                    // The times are written only when GetWorkTime returns 1; on any other result,
                    // each label is followed by an empty cell.
                    var rtn = progSvc.GetWorkTime(out workTime);
                    // Custom format with an escaped colon, so hours and minutes are separated by a
                    // literal colon.
                    var fmt = @"hh\:mm";
                    sb.AppendFormat("{0},", SharedString.DatetimeOperationStartTime);//元サイトは日本語
                    if (rtn == 1)
                    {
                        sb.Append(workTime.C_starttime.ToString(fmt));
                    }
                    sb.AppendLine();
                    sb.AppendFormat("{0},", SharedString.DatetimeOperationEndTime);//元サイトは日本語
                    if (rtn == 1)
                    {
                        sb.Append(workTime.C_endtime.ToString(fmt));
                    }
                    sb.AppendLine();
                    // The holiday label and every holiday date in the range share one row, one
                    // date per cell. A service result other than 1 leaves just the label.
                    sb.Append(SharedString.DatetimeHoliday);
                    List<DateTimeOffset> holidays;
                    if (progSvc.GetHolidays(pageitem.StartDateTime, pageitem.EndDateTime, out holidays) == 1)
                    {
                        foreach (var item in holidays)
                        {
                            sb.Append(',');
                            sb.Append(dtSvc.GetDateString(item));
                        }
                    }
                    sb.AppendLine();
                }else
                {
                    sb.AppendLine();
                    sb.AppendLine();
                    sb.AppendLine();
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 真ん中情報項目文字列を作成
        /// </summary>
        /// <returns>真ん中情報項目文字列</returns>
        protected string SetMiddleArea()
        {
            // Nine blank rows separate the header block from the report section; NCStatusRecord
            // writes nine rows of its own instead.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < 9; i++)
            {
                sb.AppendLine();
            }
            return sb.ToString();
        }

        /// <summary>
        /// マシン情報を取得
        /// </summary>
        /// <returns>マシン名</returns>
        protected string GetMachineName(int Id)
        {
            /*マシンIDがローカルマシンと一致しない場合は新規にネームを取得*/
            if (MachineName == null || MachineId != Id)
            {
                // A lookup happens only on first use or when the id changes; otherwise the cached
                // name is returned. The id is recorded before the lookup, so it is set even when
                // no name is found.
                MachineId = Id;

                /*全機を選んだ場合*/
                if (Id == -1)
                {
                    // Id -1 means all machines: a fixed label replaces a database name, and null
                    // group names from the request become empty strings so that GetFileMachineName
                    // can compare them with an empty string.
                    MachineName = SharedString.CSVFileNameAllMachine;//全機

                    if(Group1Name == null)
                    {
                        Group1Name = "";
                    }
                    if (Group2Name == null)
                    {
                        Group2Name = "";
                    }
                }
                else
                {
                    /*マシン登録情報よりマシン名称を取得*/
                    using (msettingDBContext db = new msettingDBContext())
                    {
                    // Reads the registered machine with this id; its name and both group names
                    // replace the current values.
                    var query = db.registermcn.Where(p => p.C_id == Id);
                    try
                    {
                        // First throws when no machine has the id. The empty catch then leaves the
                        // previous values, and the null check below turns a missing name into an
                        // empty string.
                        registermcn item = query.First();
                        MachineName = item.C_name;
                        Group1Name = item.C_group;
                        Group2Name = item.C_group2;
                    }
                    catch
                    {
                    }
                    }
                }

                if(MachineName == null)
                {
                    MachineName = "";
                }
            }

            return MachineName;
        }


        /// <summary>
        /// 日数、時間を変換し出力
        /// </summary>
        /// <param name="Time">変換時間</param>
        /// <param name="Days">日数出力Flag</param>
        /// <param name="Seconds">秒出力Flag</param>
        /// <param name="Mseconds">ミリ秒出力Flag</param>
        /// <returns></returns>
        protected static string DisplayTimeSpan(TimeSpan Time, bool Days = false, bool Seconds = true, bool Mseconds = false)
        {
            // Builds hours:minutes, optionally with seconds and tenths, none zero-padded. With
            // Days false, days fold into hours: 1 day 2 h 3 min 4.5 s gives 26:3:4, and 26:3:4.5
            // with Mseconds. With Days true, the same value gives 1:2:3:4.
            StringBuilder sb = new StringBuilder();
            if (Days)
            {
                sb.Append(string.Format("{0}:{1}:", Time.Days, Time.Hours));
            }
            else
            {
                sb.Append(string.Format("{0}:", Time.Days * 24 + Time.Hours));
            }

            sb.Append(string.Format("{0}", Time.Minutes));

            if (Seconds)
            {
                sb.Append(string.Format(":{0}", Time.Seconds));
            }

            if (Mseconds)
            {
                // The escaped dot is literal and f is the tenths-of-a-second digit, so 4.56 s adds
                // .5.
                sb.Append(Time.ToString(@"\.f"));
            }

            return sb.ToString();
        }

        /// <summary>
        /// CSV用エスケープ文字列作成
        /// </summary>
        /// <param name="Item"></param>
        /// <returns></returns>
        protected string GetCSVFieldString(string Item)
        {
            // Only values containing a comma are wrapped in double quotes, e.g. a,b becomes "a,b";
            // other values, and null, are returned unchanged.
            string rt = Item;
            if (Item != null)
            {
                if (Item.IndexOf(",") >= 0)
                {
                    rt = @"""" + Item + @"""";
                }
            }
            return rt;
        }

        /// <summary>
        /// ファイルの表題名を作成
        /// </summary>
        /// <param name="PageName">ページ名称</param>
        /// <returns>ファイルの表題名</returns>
        protected string GetFileTitleName(string PageName, string Additional = null)
        {
            string rt = "";

            // Maps page names to file titles, with single and plural variants sharing a title. An
            // unlisted page leaves the title empty.
            switch (PageName)
            {
                case "MachiningRecord":
                case "PluralMachiningRecord":
                    rt = "ProductionHist"; //生産実績
                    break;
                case "MachiningRecordDetail":
                    rt = "ProductionHistDetail"; // プログラム別 生産実績
                    break;
                case "NCProcessing":
                case "PluralNCProcessing":
                    rt = "PartCountHist"; //加工数
                    break;
                case "NCStatusRecord":
                case "PluralNCStatusRecord":
                    rt = "NCStatusHist"; //NCステータス
                    break;
                case "productions":
                    rt = "DefectHist"; //不良品数                
                    break;
                case "workplans":
                case "PluralWorkplan":
                    rt = "ProductionSchedule"; //生産計画
                    break;
                case "operations":
                    rt = "OperatorHist"; //稼働実績
                    break;
                case "NCAlert":
                    rt = "AlarmAnalysis"; //アラーム解析
                    break;
            }

            /*任意の文字列を後尾に追加*/
            if (Additional != null)
            {
                // The suffix is appended directly, e.g. operations with _3 gives OperatorHist_3.
                rt = rt + Additional;
            }

            return rt;
        }

        /// <summary>
        /// ファイル名のマシン名称を作成
        /// </summary>
        /// <returns>ファイルのマシン名称</returns>
        protected string GetFileMachineName()
        {
            string rt = "";
            // Depends on GetMachineName having run for the current id. For all machines, the label
            // is followed by each non-empty group, so groups G1 and empty give the all-machine
            // label followed by _G1. A single machine uses its registered name.
            if (MachineId == -1)
            {
                rt = SharedString.CSVFileNameAllMachine; //全体
                if (Group1Name != "")
                {
                    rt = rt + "_" + Group1Name;
                }
                if (Group2Name != "")
                {
                    rt = rt + "_" + Group2Name;
                }
            }
            else
            {
                rt = MachineName;
            }
            return rt;
        }


        /// <summary>
        /// 日時形式
        /// </summary>
        protected enum DateTimeFormat
        {
            Day = 0, //日付
            Time = 1, // 時間
            week = 2, // 曜日
            DayTime = 3 //日時
        }
    }
}
