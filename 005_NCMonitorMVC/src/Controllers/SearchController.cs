/*
 * Serves a search page and answers its posted searches with JSON rows for machining history and
 * production plans. Index builds the menu model from machine info and from search conditions kept
 * in TempData. SearchProductHist and SearchPlan parse the posted date strings, write the
 * conditions back to TempData, expand the machine selection into a list and query each machine
 * through the record or work plan service. Each row carries formatted date strings, raw ticks and
 * prebuilt query strings for the part count, plan creation and plan edit links.
 * GetProductionCalcHist rebuilds one row's time range from those ticks to recalculate it, and the
 * cycle time display type is read once per controller instance and kept in a field.
 */
using System;
using System.Web;
using System.Web.Mvc;
using NCMonitorMVC.Models;
using NCMonitorMVC.Services;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace NCMonitorMVC.Controllers
{
    public class SearchController : Controller
    {
        /// <summary>
        /// Sentinel meaning the display type has not been read yet; GetDisplayCycleTimeType
        /// compares against it before querying.
        /// </summary>
        const int CycleTimeType_Undef = -1;
        
        /// <summary>
        /// Set on the first GetDisplayCycleTimeType call and reused after that, so the setting is
        /// read at most once per controller instance.
        /// </summary>
        private int CycleTimeType = CycleTimeType_Undef;

        // GET:　ProductLogSearch
        public ActionResult Index()
        {
            PageConditionMenuItem RetItem;
            // GetPageCondition always returns 1, so its result is not checked; it restores the
            // last search from TempData or falls back to a window from seven days ago to tomorrow.
            GetPageCondition(out RetItem);

            var ItemNameService = new CustomItemNameService();
            // Custom item names for the "workplans" key reach the view through ViewBag, not
            // through the model.
            Dictionary<string, string> Dic = ItemNameService.GetCstItemDictionaly("workplans");
            ViewBag.ItemName = Dic;


            return View(RetItem);
        }

        [HttpPost]
        // 加工実績検索
        public ActionResult SearchProductHist(PageConditionMenuItem IMenu, string SearchItems)
        {
            PageConditionItem PageItem;
            string MachineName;
            
            // Change2PageCondition returns -1 when either date string fails to parse; the action
            // then returns null, which MVC sends as an empty response.
            if (Change2PageCondition(ref IMenu, out PageItem, out MachineName) != 1)
            {
                return null;
            }


            // The conditions are stored before searching so that a later Index request shows the
            // same filters again.
            SaveSearchCondition(PageItem.StartDateTime, PageItem.EndDateTime, PageItem.MachineId, MachineName, PageItem.Group1Name, PageItem.Group2Name, SearchItems);
            SearchResultTableProduction ResultData = GetProductionHistData(PageItem.StartDateTime, PageItem.EndDateTime, PageItem.MachineId, PageItem.Group1Name, PageItem.Group2Name, SearchItems);

            // AllowGet is set, so this JSON result may also be returned to GET requests.
            var Json = (this.Json(ResultData, JsonRequestBehavior.AllowGet));
            return Json;

        }

        // 個別加工実績計算 
        public ActionResult GetProductionCalcHist(SearchProgram Program)
        {
            // Without a bound program there is no machine or range to query, so the action returns
            // nothing.
            if (Program == null)
            {
                return null;
            }

            // Ticks and offsets are the values ChangeToSearchResult wrote into the row, so each
            // DateTimeOffset is rebuilt with its original clock time and UTC offset; a +09:00
            // offset travels as 324000000000 ticks.
            TimeSpan UtcOffsetStart = new TimeSpan(Program.StartOffset);
            TimeSpan UtcOffsetEnd = new TimeSpan(Program.EndOffset);
            DateTimeOffset StartDateTime = new DateTimeOffset(Program.StartDateTicks, UtcOffsetStart);
            DateTimeOffset EndDateTime   = new DateTimeOffset(Program.EndDateTicks, UtcOffsetEnd);

            // The service is scoped to one machine and to the range of this single program run.
            NCMonitorMVC.Services.MachiningRecordService Service = new MachiningRecordService(Program.MachineId, StartDateTime, EndDateTime);

            NCMonitorMVC.Models.MachiningRecord CRecord; 

            NCMonitorMVC.Models.MachiningProgram MProgram = new NCMonitorMVC.Models.MachiningProgram();
            SearchResultProductionHistory Result;


            MProgram.ProgName = Program.ProgramName;
            MProgram.ProgComment = Program.ProgramComment;
            // A missing comment becomes an empty string, so the service never receives a null
            // comment.
            if (MProgram.ProgComment == null)
            {
                MProgram.ProgComment = "";
            }
            MProgram.Start_time = StartDateTime;
            MProgram.End_time = EndDateTime;


            // 個別加工プログラム実績取得
            if (Service.GetCalDetailRecord( MProgram , out CRecord)  < 0)
            {
                // A negative result from the service ends the request with an empty response.
                return null;
            }
            // 検索結果形式に変換
            if (ChangeToSearchResult(CRecord,Program.SearchGropu1, Program.SearchGropu2, out Result) < 0)
            {
                // ChangeToSearchResult returns -1 only for a null record.
                return null;
            }

            return Json(Result, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        // 生産計画検索
        public ActionResult SearchPlan(PageConditionMenuItem IMenu, string SearchItems)
        {
            PageConditionItem PageItem;
            string MachineName;

            // Same parsing and failure handling as SearchProductHist.
            if (Change2PageCondition(ref IMenu, out PageItem, out MachineName) != 1)
            {
                return null;
            }
            SaveSearchCondition(PageItem.StartDateTime, PageItem.EndDateTime, PageItem.MachineId, MachineName, PageItem.Group1Name, PageItem.Group2Name, SearchItems);
            // Plans use the same conditions and machine expansion as production history, but are
            // queried through the work plan service.
            SearchResultTablePlan ResultData = GetWorkplandData(PageItem.StartDateTime, PageItem.EndDateTime, PageItem.MachineId, PageItem.Group1Name, PageItem.Group2Name, SearchItems);
            var Json = (this.Json(ResultData, JsonRequestBehavior.AllowGet));
            return Json;
        }

        // ページ条件の取得
        protected int Change2PageCondition(ref PageConditionMenuItem IMenu , out PageConditionItem PageItem, out string MachineName)
        {
            // PageItem is created first so the out parameter is assigned on the failure path too.
            PageItem = new PageConditionItem();
            // Date and time are joined with a space, matching the "yyyy-MM-dd" and "HH:mm" strings
            // GetPageCondition hands to the view, and single quotes are removed before parsing.
            string start_temp_str = IMenu.StartDate + " " + IMenu.StartTime;
            start_temp_str = start_temp_str.Replace("'", "");
            string end_temp_str = IMenu.EndDate + " " + IMenu.EndTime;
            end_temp_str = end_temp_str.Replace("'", "");

            try
            {
                // DateTimeOffset.Parse uses the current culture and, when the string has no
                // offset, the server's local offset; any exception, including one from a null or
                // malformed value, leads to -1.
                DateTimeOffset Start = DateTimeOffset.Parse(start_temp_str);
                DateTimeOffset End = DateTimeOffset.Parse(end_temp_str);
                PageItem.StartDateTime = Start;
                PageItem.EndDateTime = End;
            }
            catch
            {
                // MachineName is an out parameter, so it must be set before this return as well.
                MachineName = IMenu.MachineName;
                return -1;
            }

            PageItem.Group1Name = IMenu.Group1Name;
            PageItem.Group2Name = IMenu.Group2Name;
            // A MachineID of -1 makes GetMachineInfoList search every machine that matches the
            // groups.
            PageItem.MachineId = IMenu.MachineID;

            MachineName = IMenu.MachineName;

            return 1;
        }

        // ページ条件の取得
        protected int GetPageCondition(out PageConditionMenuItem MenuItem)
        {
            PageConditionMenuItem RetItem = new PageConditionMenuItem();
            
            var MachineInfoService = new MachineInfoService();
            List<string> Group1NameList;
            List<string> Group2NameList;
            List<MachineName> MachineNames = new List<MachineName>();
            // When the service does not return 1, the lists stay unset and BMultiMachine keeps its
            // default.
            if (MachineInfoService.GetMenuMachineInfo(   out Group1NameList, out Group2NameList, out MachineNames) == 1)
            {
                RetItem.Group1NameList = Group1NameList;
                RetItem.Group2NameList = Group2NameList;
                RetItem.MachineInfoList = MachineNames;
                RetItem.BMultiMachine = true; //フラグ立てる
            }

            // Empty defaults apply when TempData holds no earlier search.
            RetItem.MachineID = 0;
            RetItem.Group1Name = "";
            RetItem.Group2Name = "";
            RetItem.MachineName = "";
            // Peek reads without marking the entry for removal, so the stored conditions survive
            // for later requests; id and name are only used as a pair.
            if (TempData.ContainsKey("SearchMachineId") && TempData.ContainsKey("SearchMachineName"))
            {
                RetItem.MachineID = (int)TempData.Peek("SearchMachineId");
                RetItem.MachineName = (string)TempData.Peek("SearchMachineName");
            }
            if (TempData.Peek("SearchGroup1") != null)
            {
                RetItem.Group1Name = (string)TempData.Peek("SearchGroup1");
            }
            if (TempData.Peek("SearchGroup2") != null)
            {
                RetItem.Group2Name = (string)TempData.Peek("SearchGroup2");
            }
            DateTimeOffset StartTime;
            DateTimeOffset EndTime;
            // Start and end are also only restored together; if either is missing, both fall back
            // to the default window.
            if (TempData.ContainsKey("SearchStart") && TempData.ContainsKey("SearchEnd"))
            {
                StartTime = (DateTimeOffset)TempData.Peek("SearchStart");
                EndTime = (DateTimeOffset)TempData.Peek("SearchEnd");
            }
            else
            {
                const int default_prev_day = 7;
                const int default_next_day = 1;
                DateTimeOffset now = DateTimeOffset.Now;
                TimeSpan NowTime = new TimeSpan(now.Hour, now.Minute, now.Second);
                // Subtracting the time of day moves to midnight: at 14:30:15 the start is seven
                // days back at 00:00 and the end is tomorrow at 00:00. Milliseconds are not
                // subtracted, but the "HH:mm" format hides them.
                StartTime = now - new TimeSpan(default_prev_day, 0, 0 ,0) - NowTime ;
                EndTime  = now + new TimeSpan(default_next_day, 0, 0, 0) - NowTime; 

                // The default window is stored so later requests reuse the same range.
                TempData["SearchStart"] = StartTime;
                TempData["SearchEnd"] = EndTime;
            }

            // A fixed en-US culture keeps the digits and separators of the date and time strings
            // independent of the server culture.
            var CurCulture = new System.Globalization.CultureInfo("en-US", false);
            RetItem.StartDate = StartTime.ToString("yyyy-MM-dd", CurCulture);
            RetItem.EndDate   = EndTime.ToString("yyyy-MM-dd", CurCulture);
            RetItem.StartTime = StartTime.ToString("HH:mm", CurCulture);
            RetItem.EndTime   = EndTime.ToString("HH:mm", CurCulture);

            MenuItem = RetItem;

            return 1;
        }
        // 加工履歴検索処理
        protected SearchResultTableProduction GetProductionHistData(DateTimeOffset Start, DateTimeOffset End, int MachineId, string Group1, string Group2, string SearchItems)
        {
            // Returns a table with an empty item list when SearchItems is null or no machine
            // matches, and null only when the client disconnects.
            SearchResultTableProduction Data = new SearchResultTableProduction();
            Data.Option = new SearchOptionProductionHistory();
            Data.Items = new List<SearchResultProductionHistory>();

            // "med" stays the default when the loop never runs.
            Data.Option.CycleTimeType = "med";

            if (SearchItems == null)
            {
                return Data;
            }
            List<MachineName> MachineList = null;

            // The service result is passed through; zero or below means there are no machines to
            // search.
            if (GetMachineInfoList(MachineId, Group1, Group2, out MachineList) <= 0)
            {
                return Data;
            }

            // 検索条件取得
            SearchItems Items = JsonUtility.Deserialize<SearchItems>(SearchItems);
            // Filled by ChangeToSearchResultList for each machine and then appended to Data.Items.
            List<SearchResultProductionHistory> RetList;

            string type="";
            // The counter runs across all machines, so every row in the combined list gets a
            // distinct Sno.
            int sno = 0;

            foreach (var Machine in MachineList)
            {
                // The scan stops once the client has gone, and null is returned instead of a
                // partial table.
                if (Response.IsClientConnected != true)
                {
                    return (null); //途中で切れた
                }

                MachiningRecordService Service = new MachiningRecordService(Machine.machine_id, Start, End);
                Service.SetMachinInfo(Machine);

                // 検索してリストにして格納
                MachiningRecordContext Containser;

                // 検索
                if (Service.GetSearchRecords(Items, out Containser) == 1)
                {
                    // If any record fails to convert, all of this machine's rows are dropped and
                    // the loop moves to the next machine.
                    if (ChangeToSearchResultList(Containser, Group1, Group2, out RetList) == 1)
                    {
                        // 機 番のシーケンスをつける
                        RetList.ForEach(_ => _.Sno = sno++);
                        Data.Items.AddRange(RetList);
                    }
                }

                // CycleTimeTypeを設定
                if ( type == "")
                {
                    // Decided on the first machine even when its search failed; a display type of
                    // 2 gives "avg", any other value gives "med".
                    type = GetDisplayCycleTimeType(Service) == 2 ? "avg" : "med";
                }
                Data.Option.CycleTimeType = type;
            }
            return Data;
        }

        // 加工実績計算
        protected SearchResultProductionHistory GetProductionHistCalcData()
        {
            // Returns a default row without any calculation.
            return new SearchResultProductionHistory();
        }

        // 一覧から別の画面に遷移するまでにTempDataに検索時の条件をとっておく。
        // 登録画面から戻るや、リフレッシュとかだとかを想定
        // 各画面で遷移して戻る場合でも、一覧表示する条件ほしい。　Urlのクエリーで送るべきではある。
        protected void SaveSearchCondition(DateTimeOffset Start, DateTimeOffset End, int MachineId, string MachineName,string Group1, string Group2, string SearchItems)
        {
            // These keys are the ones GetPageCondition peeks to restore the search menu.
            TempData["SearchStart"] = Start;
            TempData["SearchEnd"] = End;
            TempData["SearchMachineId"] = MachineId;
            TempData["SearchMachineName"] = MachineName;
            TempData["SearchGroup1"] = Group1;
            TempData["SearchGroup2"] = Group2;
            TempData["SearchItems"] = SearchItems;
        }

        // レコードを検索結果のリストに変換
        protected int ChangeToSearchResultList(MachiningRecordContext Mrecord ,string Group1, string Group2, out List<SearchResultProductionHistory> ResultList)
        {
            // On a failed conversion it returns -1, and the caller ignores the rows already added.
            ResultList = new List<SearchResultProductionHistory>();
            foreach (var TempMrecord in Mrecord.MachiningRecords)
            {
                SearchResultProductionHistory Result;
                if (ChangeToSearchResult(TempMrecord, Group1, Group2, out Result) < 0)
                {
                    return -1;
                }
                ResultList.Add(Result);
            }

            return 1;
        }

        // 画面表示用クラスに変換
        protected int ChangeToSearchResult(MachiningRecord Mrecord ,string Group1, string Group2, out SearchResultProductionHistory Result)
        {
            DateTimeStringService StringService = new DateTimeStringService();
            Result = new SearchResultProductionHistory();
            // Result is already an empty row, so the out parameter is set even when -1 is
            // returned.
            if (Mrecord == null)
            {
                return -1;
            }

            SearchResultProductionHistory Item = new SearchResultProductionHistory();

            Item.MachineId     = Mrecord.machine_id;
            Item.MachineGroup1 = Mrecord.machine_group;
            Item.MachineGroup2 = Mrecord.machine_group2;
            Item.MachineName   = Mrecord.machine_name;

            // work_name is split on parentheses: "O1234(SHAFT)" gives "O1234", "SHAFT" and "", so
            // the name and the comment are the first two parts. A name without parentheses only
            // sets ProgramName.
            char[] delimiter = { '(', ')' };
            if (Mrecord.work_name != null)
            {
                string[] Name = Mrecord.work_name.Split(delimiter);
                var Length = Name.Length;
                if (Length >= 1)
                {
                    Item.ProgramName = Name[0];
                }
                if (Length >= 2)
                {
                    Item.ProgramComment = Name[1];
                }
            }

             // 元データはDatetimeOffsetの文字列 
             Item.StartDateStr = StringService.GetDateTimeString(Mrecord.Start_time, false, true);
             Item.EndDateStr = StringService.GetDateTimeString(Mrecord.End_time, false, true);

            // Datetime型はそのまま格納させる
            Item.StartDateTicks = Mrecord.Start_time.Ticks;
            // Ticks of a DateTimeOffset are its clock time without the offset.
            Item.EndDateTicks   = Mrecord.End_time.Ticks;
            // The offsets are stored separately so that GetProductionCalcHist can rebuild the
            // exact DateTimeOffset values.
            Item.StartOffset    = Mrecord.Start_time.Offset.Ticks;
            Item.EndOffset      = Mrecord.End_time.Offset.Ticks;
            


            Item.Actual = Mrecord.CurrentResult.Actual;
            // Durations are sent as ticks, units of 100 nanoseconds.
            Item.RunningTime = Mrecord.CurrentResult.RunningTime.Ticks;
            Item.RunningRate = Mrecord.CurrentResult.GetRunningRate();
            Item.CycleTimeMed = Mrecord.CurrentResult.CycleTimeMed.Ticks;
            Item.CycleTimeAvg = Mrecord.CurrentResult.CycleTimeAvg.Ticks;
            Item.PartCountQuery = GetPartCountQueryString(Mrecord , Group1, Group2);
            // Built from Item rather than Mrecord, so it must run after the machine, program,
            // result and cycle time fields are filled.
            Item.CreatePlanQuery = GetWorkplanCreateQueryString(Item ,Group1, Group2);

            // The groups ride along with the row so GetProductionCalcHist receives them back as
            // SearchGropu1 and SearchGropu2.
            Item.SearchGropu1 = Group1;
            Item.SearchGropu2 = Group2;
 

            Result = Item;

            return 1;

        }

        // 計画情報取得処理
        protected SearchResultTablePlan GetWorkplandData(DateTimeOffset Start, DateTimeOffset End, int MachineId, string Group1,  string Group2, string SearchItems)
        {
            // As with production history, a null SearchItems or an empty machine list yields an
            // empty table rather than null.
            SearchResultTablePlan Data = new SearchResultTablePlan();
            Data.Option = new SearchOptionWorkplan();

            Data.Items = new List<SearchResultWorkplan>();

            if (SearchItems == null)
            {
                return Data;
            }
            // 計画の場合はパイプ切れ要素はない。

            List<MachineName> MachineList = null;

            if (GetMachineInfoList(MachineId , Group1, Group2, out MachineList) <= 0)
            {
                return Data;
            }

            // 検索条件取得
            SearchItems Items = JsonUtility.Deserialize<SearchItems>(SearchItems);
            List<SearchResultWorkplan> RetList;
            // One service instance serves every machine in the loop.
            NCMonitorMVC.Services.WorkPlanService Service = new NCMonitorMVC.Services.WorkPlanService();
            List<ProductionPlan> RetPlans;

            foreach ( var Machine in MachineList)
            {
                if (Response.IsClientConnected != true )
                {
                    return (null); //途中で切れた
                }

                // A machine whose plan query does not return 1 is skipped, and the others are
                // still searched.
                if (Service.GetSearchWorkplans( Start, End, Machine ,Items, out RetPlans) != 1)
                {
                    continue;
                }
                // 変換
                if (ChangeToSearchResultPlanList(RetPlans, Group1, Group2, out RetList) == 1)
                {
                    Data.Items.AddRange(RetList);
                }
            }
            return Data;
        }

        protected int ChangeToSearchResultPlanList(List<ProductionPlan> Precord ,string Group1, string Group2, out List<SearchResultWorkplan> ResultList)
        {
            // Always returns 1; every plan yields one row.
            ResultList = new List<SearchResultWorkplan>();

            DateTimeStringService StrService = new DateTimeStringService();
            foreach (var Plan in Precord)
            {
                SearchResultWorkplan Item = new SearchResultWorkplan();

                //　DateTimeOffsetを文字列に
                Item.StartDateStr = StrService.GetDateTimeString(Plan.wplan1.C_periods, false, true);
                // Unlike production rows, plan rows carry start and end ticks but no offsets.
                Item.EndDateStr = StrService.GetDateTimeString(Plan.wplan1.C_periode, false, true);

                Item.StartDateTicks = Plan.wplan1.C_periods.Ticks;
                Item.EndDateTicks = Plan.wplan1.C_periode.Ticks;

                Item.MachineId = Plan.MachineN.machine_id;
                Item.MachineName = Plan.MachineN.macine_name;
                Item.MachineGroup1 = Plan.MachineN.group_name;
                Item.MachineGroup2 = Plan.MachineN.group2_name;
                
                Item.Target = Plan.wplan1.C_target;
                Item.ProgramName = Plan.wplan1.C_ProgName1;
                Item.ProgramComment = Plan.wplan1.C_ProgCommennt1;
                Item.Reserve1 = Plan.wplan1.C_reserve1;
                Item.Reserve2 = Plan.wplan1.C_reserve2;
                Item.Reserve3 = Plan.wplan1.C_reserve3;
                Item.Reserve4 = Plan.wplan1.C_reserve4;
                Item.Reserve5 = Plan.wplan1.C_reserve5;
                Item.PlanCycletime = Plan.wplan2.C_PlanCycletime;
                Item.PlanRunningRate = Plan.wplan2.C_PlanRunningRate;
                Item.PlanSetuptime = Plan.wplan2.C_PlanSetuptime;

                // 生産計画作成URL
                Item.CreatePlanQuery = GetWorkplanCreateQueryString(Plan, Group1, Group2);
                // The edit link only needs the plan's C_sno and machine id.
                Item.EditPlanQuery = GetWorkplanEditQueryString(Plan);

                ResultList.Add(Item);
            }
            return 1;
        }

        // 機械リスト取得
        protected int GetMachineInfoList(int MachineId, string Group1 ,string Group2, out List<MachineName> McList)
        {
            // Holds the service's return code, which callers read as the number of usable
            // machines, with zero or below meaning none.
            int Ret;
            NCMonitorMVC.Services.MachineInfoService MMservice = new NCMonitorMVC.Services.MachineInfoService();

            List<MachineName> MacheList = new List<MachineName>();
            MachineName TempMaceName = null;

            // -1 selects every machine in the given groups; any other id selects that single
            // machine.
            if (MachineId == -1)
            {
                Ret = MMservice.GetMachineInfoList(Group1, Group2, ref MacheList);
            }
            else
            {
                Ret = MMservice.GetMachineInfo(MachineId, out TempMaceName);
                // The single machine is only added when the lookup succeeds, so a failed lookup
                // leaves the list empty.
                if (Ret == 1)
                {
                    MacheList.Add(TempMaceName);
                }
            }

            McList = MacheList;

            return Ret;
        }

        // 生産計画　作成　パラメーター生成
        protected string GetWorkplanCreateQueryString(SearchResultProductionHistory ProductHist, string Group1, string Group2)
        {
            string Ret = "";
            if (ProductHist == null)
            {
                return Ret;

            }
            NCMonitorMVC.Services.WorkPlanService WW = new NCMonitorMVC.Services.WorkPlanService();
            // Starts from the service's initial plan so fields not copied from the history row
            // keep their initial values.
            ProductionPlan Plan = WW.GetInitProductionPlan();


            MachineName MachineInfo = new MachineName();
            MachineInfo.machine_id = ProductHist.MachineId;
            MachineInfo.macine_name = ProductHist.MachineName;
            MachineInfo.group_name = ProductHist.MachineGroup1;
            MachineInfo.group2_name = ProductHist.MachineGroup2;
            Plan.MachineN = MachineInfo;

            Plan.wplan1.C_ProgName1 = ProductHist.ProgramName;
            Plan.wplan1.C_ProgCommennt1 = ProductHist.ProgramComment;
            // The program comment fills both C_ProgCommennt1 and C_reserve1.
            Plan.wplan1.C_reserve1 = ProductHist.ProgramComment;
            Plan.wplan1.C_target = ProductHist.Actual;

            // A display type of 1 selects the median cycle time; any other value selects the
            // average.
            long CycleTimeTicks = (GetDisplayCycleTimeType(null) == 1) ? ProductHist.CycleTimeMed : ProductHist.CycleTimeAvg;
            // Integer division truncates to tenths of a second: 123456789 ticks (12.3456789 s)
            // become 123000000 ticks, 12.3 s.
            Plan.wplan2.C_PlanCycletime = new TimeSpan((CycleTimeTicks/1000000)*1000000);

            // The history row is turned into a plan and handed to the overload that builds the
            // query string.
            Ret = GetWorkplanCreateQueryString(Plan, Group1, Group2);

            return Ret;
        }

        protected string GetWorkplanCreateQueryString(ProductionPlan Plan, string Group1, string Group2)
        {
            string Ret = "";
            if (Plan == null)
            {
                return Ret;
            }
            // ParseQueryString("") returns a collection whose ToString yields URL-encoded
            // "key=value&key=value" text, which a plain NameValueCollection would not.
            System.Collections.Specialized.NameValueCollection Params = System.Web.HttpUtility.ParseQueryString("");
            Params.Add("MachineId", Plan.MachineN.machine_id.ToString());
            // DateTimeOffset.ToString without a format uses the current culture's default format.
            Params.Add("StartDateTime", Plan.wplan1.C_periods.ToString());
            Params.Add("EndDateTime", Plan.wplan1.C_periode.ToString());
            Params.Add("C_reserve1", Plan.wplan1.C_reserve1);
            Params.Add("C_reserve2", Plan.wplan1.C_reserve2);
            Params.Add("C_reserve3", Plan.wplan1.C_reserve3);
            Params.Add("C_reserve4", Plan.wplan1.C_reserve4);
            Params.Add("C_reserve5", Plan.wplan1.C_reserve5);
            Params.Add("C_ProgName1", Plan.wplan1.C_ProgName1);
            Params.Add("C_ProgCommennt1", Plan.wplan1.C_ProgCommennt1);
            Params.Add("C_target", Plan.wplan1.C_target.ToString());
            // Empty, null and the literal text "null" all leave the group parameter out of the
            // link.
            if (Group1 != "" && Group1 != null && Group1 != "null")
            {
                Params.Add("Pgroup1Name", Group1);
            }
            if (Group2 != "" && Group2 != null && Group2 != "null")
            {
                Params.Add("Pgroup2Name", Group2);
            }
            Params.Add("C_PlanCycletime", Plan.wplan2.C_PlanCycletime.ToString());
            Params.Add("C_PlanRunningRate", Plan.wplan2.C_PlanRunningRate.ToString());
            Params.Add("C_PlanSetuptime",Plan.wplan2.C_PlanSetuptime.ToString());

            Ret = Params.ToString();

            return Ret;
        }

        // 生産計画　編集　パラメーター生成
        protected string GetWorkplanEditQueryString(ProductionPlan Plan)
        {
            string Ret = "";
            if (Plan == null)
            {
                return Ret;
            }

            System.Collections.Specialized.NameValueCollection Params = System.Web.HttpUtility.ParseQueryString("");
            // C_sno is sent as the "id" parameter.
            Params.Add("id", Plan.wplan1.C_sno.ToString());
            Params.Add("MachineId", Plan.MachineN.machine_id.ToString());

            Ret = Params.ToString();

            return Ret;
        }

        // 部品数クエリを生成
        protected string GetPartCountQueryString(MachiningRecord Mrecord, string Group1 , string Group2)
        {
            string Ret = "";
            if (Mrecord == null)
            {
                return Ret;
            }
            
            System.Collections.Specialized.NameValueCollection Params = System.Web.HttpUtility.ParseQueryString("");
            Params.Add("MachineId",Mrecord.machine_id.ToString());
            Params.Add("StartDateTime", Mrecord.Start_time.ToString());
            // The end of the link's range is two seconds past the record's end, for example
            // 10:00:00 becomes 10:00:02.
            Params.Add("EndDateTime",(Mrecord.End_time + new TimeSpan(0,0,2)).ToString() );

            // 24 hours is used unless TempData holds a SpanTime; Peek leaves that entry in place.
            TimeSpan SpanTime = new TimeSpan(24, 0, 0);
            if (TempData.ContainsKey("SpanTime"))
            {
                SpanTime = (TimeSpan)TempData.Peek("SpanTime");
            }



            Params.Add("SpanTime", SpanTime.ToString());
            // Unlike the plan creation query, the groups are added even when they are empty or
            // null.
            Params.Add("Group1Name", Group1);
            Params.Add("Group2Name", Group2);

            Ret = Params.ToString();

            return Ret;
        }

        // タクトタイムの設定取得
        public int GetDisplayCycleTimeType(MachiningRecordService Service)
        {
            // Service がNullの可能性があり、　二重呼び出しを防ぐ
            if (CycleTimeType == CycleTimeType_Undef)
            {
                // When no service is passed, a parameterless one is created only to read the
                // setting.
                if (Service != null)
                {
                    CycleTimeType = Service.GetDisplayCycleTimeType();
                }
                else
                {
                    NCMonitorMVC.Services.MachiningRecordService TempService = new MachiningRecordService();
                    CycleTimeType = TempService.GetDisplayCycleTimeType();
                }
            }

            // Later calls return the cached value whether or not a service is passed.
            return CycleTimeType;
         }
    }

}
