// The data-entry jobs (operator records, production counts, work plans one machine and several at
// a time, custom item names, search, the report Web API) through the site as a browser reaches
// them, against db/schema.sql and db/sample.sql loaded into databases of their own (ncmentry_*),
// then the rules under them: the plan calculator, the forms' checks and the search conditions.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

/// <summary>
/// Class fixture shared by all DataEntryTests. The constructor copies the db schema and sample
/// scripts with every database name prefixed by "ncmentry_" and loads them with psql. It then
/// copies the site into a temporary folder with a Web.config pointing at the prefixed databases,
/// picks a free port, starts IisHost.exe under mono and waits until the login page answers. Dispose
/// kills the host and deletes the copies.
/// </summary>
public class DataEntrySite : IDisposable
{
    /// <summary>
    /// Each database name gets this prefix, so msetting becomes ncmentry_msetting and so on, and
    /// the site works on its own copy of the data.
    /// </summary>
    public const string Prefix = "ncmentry_";
    public readonly Uri Base;
    private readonly Process host;
    /// <summary>
    /// Unique temporary folder for the site copy; the rewritten SQL scripts are written beside it
    /// as files named by the folder path plus "schema.sql" and "sample.sql".
    /// </summary>
    private readonly string copy = Path.Combine(Path.GetTempPath(), "ncmentry-site-" + Guid.NewGuid().ToString("N"));

    public DataEntrySite()
    {
        string dir = Path.GetDirectoryName(new Uri(typeof(DataEntrySite).Assembly.CodeBase).LocalPath);
        // Four levels up from the test assembly's folder is taken as the root holding db and
        // 005_NCMonitorMVC.
        string root = Path.GetFullPath(Path.Combine(dir, "../../../.."));
        string src = Path.Combine(root, "005_NCMonitorMVC"), site = Path.Combine(copy, "site");
        foreach (string f in new[] { "schema.sql", "sample.sql" })
        {
            // \b matches only whole names, so "msetting" becomes "ncmentry_msetting" while longer
            // words are left alone. The sample's "\ir schema.sql" is turned into an absolute \i of
            // the rewritten schema copy, so the include finds that file, with its prefixed names,
            // from the temporary location.
            File.WriteAllText(Path.Combine(copy + f), Regex.Replace(File.ReadAllText(Path.Combine(root, "db", f)),
                @"\b(msetting|mstatus|mrecord|mholiday|mworking|muserinput)\b", Prefix + "$1").Replace("\\ir schema.sql", "\\i " + copy + "schema.sql"));
        }
        // db null runs both scripts on the postgres database; the scripts themselves name the
        // prefixed databases.
        Psql(null, "-f \"" + copy + "schema.sql\"");
        Psql(null, "-f \"" + copy + "sample.sql\"");
        foreach (string f in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
        {
            string rel = f.Substring(src.Length + 1);
            // Without App_Data/UserDictionary.txt the site asks for no login (its own rule), since a
            // cookie jar refuses the login cookie's "id,password" value.
            if (rel.StartsWith("src") || rel.StartsWith("obj") || rel.EndsWith("UserDictionary.txt")) continue;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(site, rel)));
            File.Copy(f, Path.Combine(site, rel));
        }
        // Only connection strings beginning "Database=m" are rewritten, e.g. Database=mstatus
        // becomes Database=ncmentry_mstatus.
        File.WriteAllText(Path.Combine(site, "Web.config"), File.ReadAllText(Path.Combine(src, "Web.config")).Replace("Database=m", "Database=" + Prefix + "m"));
        // Binding port 0 lets the system pick a free port. The listener is stopped at once so the
        // host process can bind the same port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Base = new Uri($"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/");
        probe.Stop();
        host = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(dir, "IisHost.exe")}\" \"{site}\" {Base.Port}") { UseShellExecute = false });
        // Tries the login page every 500 ms. The when filter stops catching after 60 retries
        // (about 30 s), so a site that never starts fails the fixture with its WebException.
        for (int i = 0; ; i++)
        {
            try { new WebClient().DownloadString(new Uri(Base, "UserAuthentication/Login")); break; }
            catch (WebException) when (i < 60) { Thread.Sleep(500); }
        }
    }

    public static void Psql(string db, string args)
    {
        // db null connects to postgres. Otherwise the prefix is added, so Psql("mworking", ...)
        // runs against ncmentry_mworking.
        var p = Process.Start(new ProcessStartInfo("psql", "-q -h 127.0.0.1 -U postgres -v ON_ERROR_STOP=1 -d " + (db == null ? "postgres" : Prefix + db) + " " + args)
        { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
        string err = p.StandardError.ReadToEnd();
        p.WaitForExit();
        Assert.True(p.ExitCode == 0, err);
    }

    /// <summary>A browser in Japanese, keeping its session (TempData) and anti-forgery cookies.</summary>
    public HttpClient NewClient()
    {
        var jar = new CookieContainer();
        // The Culture cookie asks for Japanese pages, which the assertions match: custom column
        // names and the times formatted by Shown.
        jar.Add(Base, new Cookie("Culture", "ja"));
        return new HttpClient(new HttpClientHandler { CookieContainer = jar }) { BaseAddress = Base, Timeout = TimeSpan.FromSeconds(120) };
    }

    public void Dispose()
    {
        if (!host.HasExited) host.Kill();
        Directory.Delete(copy, true);
        File.Delete(copy + "schema.sql");
        File.Delete(copy + "sample.sql");
    }
}

/// <summary>
/// xUnit builds a new instance for each test, so each test gets its own HttpClient and cookies but
/// shares the one fixture site and database. For that reason the tests mark their rows with unique
/// or distinct values.
/// </summary>
public class DataEntryTests : IClassFixture<DataEntrySite>
{
    private readonly DataEntrySite site;
    private readonly HttpClient browser;
    private static readonly System.Globalization.CultureInfo Ja = new System.Globalization.CultureInfo("ja-JP");
    // Dates as the site parses them under Mono: its ja-JP test never matches, so month first.
    private static string Day(int days) => DateTime.Today.AddDays(days).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
    // A time as the lists show it in Japanese.
    private static string Shown(int days, double hours) => DateTime.Today.AddDays(days).AddHours(hours).ToString("g", Ja);

    public DataEntryTests(DataEntrySite site) { this.site = site; browser = site.NewClient(); }

    /// <summary>
    /// Reads the body before asserting, so a non-200 status fails with the page text in the
    /// message.
    /// </summary>
    private string Get(string url)
    {
        var r = browser.GetAsync(url).Result;
        string body = r.Content.ReadAsStringAsync().Result;
        Assert.True(r.StatusCode == HttpStatusCode.OK, url + ": " + body);
        return body;
    }

    /// <summary>
    /// Each field is "name=value", split at the first '=' so values may themselves contain '='. A
    /// field with no '=' throws. It returns the raw response so callers can check refused posts.
    /// </summary>
    private HttpResponseMessage Send(string url, params string[] fields)
    {
        var form = fields.Select(f => new KeyValuePair<string, string>(f.Substring(0, f.IndexOf('=')), f.Substring(f.IndexOf('=') + 1)));
        return browser.PostAsync(url, new FormUrlEncodedContent(form)).Result;
    }

    private string Post(string url, params string[] fields)
    {
        var r = Send(url, fields);
        string body = r.Content.ReadAsStringAsync().Result;
        Assert.True(r.StatusCode == HttpStatusCode.OK, url + ": " + body);
        return body;
    }

    /// <summary>Posts the form of the page at formUrl with its anti-forgery token.</summary>
    private string Submit(string formUrl, string action, params string[] fields) =>
        Post(action, fields.Concat(new[] { "__RequestVerificationToken=" + Regex.Match(Get(formUrl), "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value }).ToArray());

    /// <summary>The condition page's choice: machine (-1 all), days from today, group 1.</summary>
    private string Conditions(string page, string action, int machine, int from, int to, string group1 = "") =>
        Post("PageCondition/Update", "StartDate=" + Day(from), "StartTime=00:00", "EndDate=" + Day(to), "EndTime=00:00", "SpanTime=24",
             "MachineID=" + machine, "Group1Name=" + group1, "PageName=" + page, "ActionName=" + action, "update=1");

    /// <summary>
    /// Non-greedy, so it returns the id of the first /action/&lt;digits&gt; link after the marker;
    /// it returns "" when nothing matches.
    /// </summary>
    private static string IdOf(string page, string marker, string action = "Edit") =>
        Regex.Match(page, marker + "[\\s\\S]*?/" + action + "/(\\d+)").Groups[1].Value;

    [Fact]
    public void OperatorRecordIsCreatedEditedAndDeleted()
    {
        string mark = "op" + Guid.NewGuid().ToString("N").Substring(0, 8);
        // Selects machine 1 from yesterday to tomorrow. The answer links to PartIndex?PageNo=1,
        // the page the create form returns to.
        Assert.Contains("PartIndex?PageNo=1", Conditions("operations", "SelectPage", 1, -1, 1));
        // C_user_data2=1 appears as a checked, disabled checkbox and C_user_data3 as 12 in the new
        // row.
        string list = Submit("operations/Create?PageNo=1&MachineId=1", "operations/Create", "C_id=1", "PageNo=1", "C_user_data1=" + mark, "C_user_data2=1", "C_user_data3=12");
        Assert.Matches(mark + "</td>\\s*<td><input type=\"checkbox\" class=\"user_bool\" disabled checked />\\s*</td>\\s*<td>12</td>", list);
        string id = IdOf(list, mark);

        string edit = Get($"operations/Edit/{id}?PageNo=1");
        // The stored time is read back from the edit form and posted unchanged as C_time.
        // EditCtime with OpDate and OpTime then sets a new time of today 00:30, which is what the
        // list shows.
        string time = Regex.Match(edit, "name=\"C_time\" value=\"([^\"]+)\"").Groups[1].Value;
        list = Submit($"operations/Edit/{id}?PageNo=1", "operations/Edit", "C_sno=" + id, "C_id=1", "PageNo=1", "C_time=" + time,
                      "C_user_data1=" + mark + "x", "C_user_data3=15", "EditCtime=1", "OpDate=" + Day(0), "OpTime=00:30");
        // C_user_data2 is not posted this time, so the row's checkbox is now unchecked.
        Assert.Matches(Shown(0, 0.5) + "</td>\\s*<td>" + mark + "x</td>\\s*<td><input[^>]*disabled  />\\s*</td>\\s*<td>15</td>", list);

        list = Submit($"operations/Delete/{id}?PageNo=1", $"operations/Delete/{id}", "PageNo=1");
        Assert.DoesNotContain(mark, list);
    }

    [Fact]
    public void ProductionCountsAreCreatedEditedAndDeleted()
    {
        string mark = "pr" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Conditions("productions", "Index", 2, -1, 1);
        string list = Submit("productions/Create?MachineId=2", "productions/Create", "C_id=2", "C_production_count=1200", "C_defective_count=3",
                             "C_reserve1=" + mark, "SetCtime=1", "OpDate=" + Day(0), "OpTime=06:15");
        // 06:15 is 6.25 hours after midnight; the count 1200 is shown with a thousands separator
        // as 1,200.
        Assert.Matches(Shown(0, 6.25) + "</td>\\s*<td>1,200</td>\\s*<td>3</td>\\s*<td>" + mark, list);
        string id = IdOf(list, mark);

        // C_time is posted in round-trip "o" format for today 06:15, and the list keeps showing
        // that time after the edit.
        list = Submit("productions/Edit/" + id, "productions/Edit", "C_sno=" + id, "C_id=2", "C_time=" + DateTime.Today.AddHours(6.25).ToString("o"),
                      "C_production_count=1300", "C_defective_count=4", "C_reserve1=" + mark);
        Assert.Matches(Shown(0, 6.25) + "</td>\\s*<td>1,300</td>\\s*<td>4</td>\\s*<td>" + mark, list);

        list = Submit("productions/Delete/" + id, "productions/Delete/" + id);
        Assert.DoesNotContain(mark, list);
    }

    [Fact]
    public void WorkPlanIsCalculatedCreatedEditedAndDeleted()
    {
        Conditions("workplans", "Index", 3, -1, 3);
        // 100 pieces of 6 min at 80 % with 2 h set-up: 10 h + 2.5 h + 2 h from 08:00 on a 24 h shift.
        string calc = Post("PluralWorkplan/UpdateProductionPlan", "PmachineId=3", "PStartDate=" + Day(1), "PStartTime=08:00",
                           "C_target=100", "C_PlanCycletime=360", "C_PlanRunningRate=80", "C_PlanSetuptime=2", "CalType=CalTypeEnd");
        Assert.Contains($"name=\"PEndDate\" value=\"{Day(1)}\"", calc);
        // 08:00 plus 14.5 hours ends at 22:30 on the same day.
        Assert.Contains("name=\"PEndTime\" value=\"22:30\"", calc);

        string list = Submit("workplans/CreateCal?MachineId=3", "workplans/CreateCal", "PmachineId=3", "PStartDate=" + Day(1), "PStartTime=08:00",
                             "PEndDate=" + Day(1), "PEndTime=22:30", "C_target=100", "C_PlanCycletime=360", "C_PlanRunningRate=80", "C_PlanSetuptime=2",
                             "C_ProgName1=O0300", "C_ProgCommennt1=BOLT", "C_reserve1=L-301", "Create=1");
        // The list shows the cycle time of 360 s as 00:06:00 and the 2 h set-up as 02:00:00.
        Assert.Matches(Shown(1, 8) + "</td><td>" + Shown(1, 22.5) + "</td><td>100</td>\\s*<td>O0300</td><td>BOLT</td>\\s*<td>00:06:00</td><td>80</td><td>02:00:00</td>\\s*<td>L-301</td>", list);
        string id = IdOf(list, "L-301", "EditCal");

        // The record id goes in wplan1.C_sno. The old remark L-301 must vanish, which shows the
        // row was updated rather than added.
        list = Submit($"workplans/EditCal/{id}?MachineId=3", "workplans/EditCal/" + id, "wplan1.C_sno=" + id, "PmachineId=3", "PStartDate=" + Day(2), "PStartTime=09:00",
                      "PEndDate=" + Day(2), "PEndTime=12:00", "C_target=30", "C_PlanCycletime=360", "C_PlanRunningRate=100", "C_PlanSetuptime=0",
                      "C_ProgName1=O0301", "C_reserve1=L-302", "Create=1");
        Assert.Matches(Shown(2, 9) + "</td><td>" + Shown(2, 12) + "</td><td>30</td>\\s*<td>O0301</td>", list);
        Assert.DoesNotContain("L-301", list);

        list = Submit($"workplans/Delete/{id}?MachineId=3", "workplans/Delete/" + id);
        Assert.DoesNotContain("L-302", list);
    }

    [Fact]
    public void PlansForSeveralMachinesAreMadeShownOnTheGanttAndDeletedAsABatch()
    {
        // All machines of group "Line A" from yesterday to two weeks ahead.
        Conditions("PluralWorkplan", "Index", -1, -1, 14, "Line A");
        string form = Get("PluralWorkplan/CreateBatch?Group1=Line%20A");
        Assert.Contains("name=\"machineid\" value=\"1\"", form);
        // The batch form offers only the group's machines: machine 1 is there and machine 3 is
        // not.
        Assert.DoesNotContain("name=\"machineid\" value=\"3\"", form);
        string[] plan = { "machineid=1", "machineid=2", "Pgroup1Name=Line A", "PStartDate=" + Day(9), "PStartTime=08:00",
                           "PEndDate=" + Day(12), "PEndTime=08:00", "C_target=50", "C_PlanCycletime=60", "C_PlanRunningRate=90", "C_PlanSetuptime=1",
                           "C_ProgName1=O0777", "C_reserve1=BATCH", "Create=1" };
        Assert.NotEqual(HttpStatusCode.OK, Send("PluralWorkplan/CreateBatch", plan).StatusCode);   // without the form's token
        string list = Submit("PluralWorkplan/CreateBatch?Group1=Line%20A", "PluralWorkplan/CreateBatch", plan);
        // Captures the checkbox values of the rows with target 50 and program O0777. Each value
        // has the form "<machine>_<plan>", so its first two characters name the machine.
        var ids = Regex.Matches(list, "value=\"(\\d+_\\d+)\" />\\s*</td>\\s*<td>[^<]*</td><td>[^<]*</td><td>[^<]*</td>\\s*<td>[^<]*</td><td>[^<]*</td><td>50</td>\\s*<td>O0777</td>")
                       .Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        Assert.Equal(new[] { "1_", "2_" }, ids.Select(i => i.Substring(0, 2)));

        // The two sample holidays (today + 10 and + 11) are marked in the plans' days.
        string gantt = Get("PluralWorkplan/GanttView");
        string holiday = NCMonitorMVC.Resources.SharedString.ResourceManager.GetString("DatetimeHoliday", Ja);
        Assert.Contains(DateTime.Today.AddDays(10).ToString("MM/dd", Ja) + " " + holiday, gantt);
        Assert.Contains(DateTime.Today.AddDays(11).ToString("MM/dd", Ja) + " " + holiday, gantt);
        // Each plan fills its four days, 9 to 12.
        var rows = Regex.Matches(gantt, "<td>O0777</td>[\\s\\S]*?</tr>").Cast<Match>().ToArray();
        // Counts the cells coloured #69c in each plan's row: days 9, 10, 11 and 12 make four.
        Assert.Equal(new[] { 4, 4 }, rows.Select(r => Regex.Matches(r.Value, "background:#69c").Count));

        // Only the list's own form deletes: a link or a post without its token deletes nothing.
        Assert.Equal(HttpStatusCode.NotFound, browser.GetAsync("PluralWorkplan/DeleteBatch?MachinePlanID=" + ids[0]).Result.StatusCode);
        Assert.NotEqual(HttpStatusCode.OK, Send("PluralWorkplan/DeleteBatch", "MachinePlanID=" + ids[0]).StatusCode);
        // Both plans survive the refused requests.
        Assert.Equal(2, Regex.Matches(Get("PluralWorkplan/Index"), "<td>O0777</td>").Count);
        list = Submit("PluralWorkplan/Index", "PluralWorkplan/DeleteBatch", ids.Select(i => "MachinePlanID=" + i).ToArray());
        Assert.DoesNotContain("O0777", list);
        // The sample's O0100 plan is still listed, so only the chosen plans were deleted.
        Assert.Contains("O0100", list);
    }

    [Fact]
    public void CustomItemNamesRenameTheColumnsOfThePagesThatUseThem()
    {
        // Names the productions page's ProductRemarks2 column; the Japanese value 直 shows because
        // the client asks for Japanese.
        string list = Submit("ItemName/Create", "ItemName/Create", "C_page_name=productions", "C_item_name=ProductRemarks2", "C_item_value_jp=直", "C_item_value_en=Shift", "C_default_value=Shift");
        string id = IdOf(list, "ProductRemarks2");
        Conditions("productions", "Index", 1, -1, 1);
        Assert.Contains("<th>直</th>", Get("productions/Index"));

        Submit("ItemName/Edit/" + id, "ItemName/Edit/" + id, "C_sno=" + id, "C_page_name=productions", "C_item_name=ProductRemarks2", "C_item_value_jp=勤務帯", "C_item_value_en=Shift");
        // The renamed item labels the C_reserve2 field on the create form.
        Assert.Contains("<label for=\"C_reserve2\">勤務帯</label>", Get("productions/Create?MachineId=1"));

        Assert.DoesNotContain("ProductRemarks2", Submit("ItemName/Delete/" + id, "ItemName/Delete/" + id));
        Assert.DoesNotContain("勤務帯", Get("productions/Create?MachineId=1"));
    }

    /// <summary>
    /// Posts one JSON SearchItems with the same program and condition for plans (C_ProgName1) and
    /// production history (ProgName1). The period runs from three days ago to tomorrow, in
    /// yyyy-MM-dd.
    /// </summary>
    private string Search(string action, string program, string condition, int machine = -1, string group1 = "") =>
        Post("Search/" + action, "StartDate=" + DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd"), "StartTime=00:00", "EndDate=" + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"),
             "EndTime=00:00", "MachineID=" + machine, "MachineName=", "Group1Name=" + group1, "Group2Name=",
             "SearchItems={\"PlanItem\":{\"searchKey\":[{\"Key\":\"C_ProgName1\",\"Value\":\"" + program + "\",\"Condition\":{\"value\":\"" + condition + "\"}}]},"
             + "\"ProdHistItem\":{\"searchKey\":[{\"Key\":\"ProgName1\",\"Value\":\"" + program + "\",\"Condition\":{\"value\":\"" + condition + "\"}}],\"calDetail\":true}}");

    [Fact]
    public void SearchFindsProductionHistoryAndPlansByMachinePeriodAndProgram()
    {
        Assert.Contains("<option value=\"1\">SR-30i</option>", Get("Search/Index"));
        string history = Search("SearchProductHist", "O0100", "eq", 1);
        Assert.Contains("\"MachineName\":\"SR-30i\",\"ProgramName\":\"O0100\"", history);
        Assert.DoesNotContain("O0200", history);
        // The lower-case "o0" with "start" finds O0200, and the group restriction keeps machine
        // M-700 out.
        string plans = Search("SearchPlan", "o0", "start", -1, "Line A");
        Assert.Contains("\"MachineName\":\"SR-30i\"", plans);
        Assert.Contains("\"ProgramName\":\"O0200\"", plans);
        Assert.DoesNotContain("M-700", plans);
    }

    [Fact]
    public void ReportApiAnswersTheMachinesHolidaysWorkTimesStatusAndProductionAsJson()
    {
        // Set on this test's own client only, so no other test receives JSON.
        browser.DefaultRequestHeaders.Accept.ParseAdd("application/json");
        Assert.Contains("{\"MachineId\":1,\"MachineName\":\"SR-30i\",\"HolidayName\":\"holiday\",\"WorktimeName\":\"day\",\"Group1Name\":\"Line A\",\"Group2Name\":\"Lathe\"}", Get("api/ReportApi/GetMachineList"));
        Assert.Contains(DateTime.Today.AddDays(10).ToString("yyyy-MM-dd") + "T00:00:00", Get("api/ReportApi/GetHolidayList?HolidayName=holiday"));
        Assert.Contains("{\"WorktmId\":1,\"Name\":\"day\",\"StartTime\":\"08:00:00\",\"EndTime\":\"08:00:00\"}", Get("api/ReportApi/GetWorkTimeList"));
        string range = "MachineId=1&StartDateTime=" + Uri.EscapeDataString(DateTime.Today.AddDays(-1).ToString("o")) + "&EndDateTime=" + Uri.EscapeDataString(DateTime.Today.AddDays(1).ToString("o"));
        // The sample's report day: machine 1 runs (20) from 08:00.
        var day = new DateTimeOffset(new DateTime(2024, 6, 3));
        // The sample's status row begins at 08:00 on 2024-06-03, written with the local UTC
        // offset.
        Assert.Contains("{\"MachineId\":1,\"Start\":\"" + day.AddHours(8).ToString("yyyy-MM-ddTHH:mm:sszzz") + "\",\"Status\":20,",
            Get("api/ReportApi/GetStsList?MachineId=1&StartDateTime=" + Uri.EscapeDataString(day.ToString("o")) + "&EndDateTime=" + Uri.EscapeDataString(day.AddDays(1).ToString("o"))));
        // SpanTime uses TimeSpan's d.hh:mm:ss form, here one day.
        Assert.Contains("\"ProgramName\":\"O0100(SAMPLE)\"", Get("api/ReportApi/GetProductionList?" + range + "&SpanTime=1.00:00:00"));
    }

    [Fact]
    public void PlanCalculatorSkipsHolidaysAndTheHoursOutsideTheShift()
    {
        // Computes the plan end from a day offset and start time for 30 pieces of 3600 s at 100 %
        // with no set-up, i.e. 30 h of work. It returns the end as "date time" the way the form
        // shows it.
        Func<int, string, string> end = (day, time) =>
        {
            string page = Post("PluralWorkplan/UpdateProductionPlan", "PmachineId=1", "PStartDate=" + Day(day), "PStartTime=" + time,
                               "C_target=30", "C_PlanCycletime=3600", "C_PlanRunningRate=100", "C_PlanSetuptime=0", "CalType=CalTypeEnd");
            return Regex.Match(page, "name=\"PEndDate\" value=\"([^\"]+)\"").Groups[1].Value + " " + Regex.Match(page, "name=\"PEndTime\" value=\"([^\"]+)\"").Groups[1].Value;
        };
        // 30 h from the day before the two holidays: 24 h, the holidays, then 6 h.
        Assert.Equal(Day(12) + " 14:00", end(9, "08:00"));
        // A shift of 08:00-17:00: 9 h a working day, and a start outside it waits for the next shift.
        DataEntrySite.Psql("mworking", "-c \"update worktime set _endtime = '17:00' where _worktname = 'day'\"");
        try
        {
            // 9 h on each of days 1, 2 and 3 gives 27 h; the remaining 3 h from day 4 08:00 end at
            // 11:00.
            Assert.Equal(Day(4) + " 11:00", end(1, "08:00"));
            // 18:00 is past the shift, so work starts on day 2 at 08:00. Days 2 to 4 give 27 h and
            // day 5 ends at 11:00.
            Assert.Equal(Day(5) + " 11:00", end(1, "18:00"));
        }
        finally
        {
            DataEntrySite.Psql("mworking", "-c \"update worktime set _endtime = '08:00' where _worktname = 'day'\"");
        }
    }

    [Fact]
    public void FormsRefuseABadCountAMissingIdAndAnUnknownRecord()
    {
        Conditions("productions", "Index", 1, -1, 1);
        // The text abc cannot be bound to the count. The page repeats the standard message with
        // the quotes HTML-encoded, and the list stays without the row.
        string refused = Submit("productions/Create?MachineId=1", "productions/Create", "C_id=1", "C_production_count=10", "C_defective_count=abc", "C_reserve1=refused");
        Assert.Contains("The value &#39;abc&#39; is not valid for C_defective_count.", refused);
        Assert.DoesNotContain("refused</td>", Get("productions/Index"));
        // PageNo=0 and a missing id are answered 400; unknown ids below are answered 404.
        Assert.Equal(HttpStatusCode.BadRequest, browser.GetAsync("operations/Edit/1?PageNo=0").Result.StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, browser.GetAsync("productions/Edit").Result.StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, browser.GetAsync("workplans/EditCal/999999?MachineId=1").Result.StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, browser.GetAsync("ItemName/Delete/999999").Result.StatusCode);
    }

    [Fact]
    public void SearchConditionsMatchTheWholeNameItsStartItsEndOrAnyPart()
    {
        Func<string, string, string[]> found = (program, condition) =>
            Regex.Matches(Search("SearchPlan", program, condition), "\"ProgramName\":\"([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value).OrderBy(p => p).ToArray();
        // "eq" ignores case but needs the whole name, so "o0100" matches and "0100" does not.
        Assert.Equal(new[] { "O0100" }, found("o0100", "eq"));
        Assert.Empty(found("0100", "eq"));
        Assert.Equal(new[] { "O0100", "O0200" }, found("O0", "start"));
        Assert.Equal(new[] { "O0200" }, found("200", "end"));
        Assert.Equal(new[] { "O0100", "O0200" }, found("00", "part"));
        // The dot is taken literally rather than as a wildcard, so "0.0" finds nothing.
        Assert.Empty(found("0.0", "part"));
    }

    [Fact]
    public void APlanIsDeletedFromTheMachineOfItsDeletePage()
    {
        Conditions("workplans", "Index", 3, -1, 3);
        string id = IdOf(Submit("workplans/CreateCal?MachineId=3", "workplans/CreateCal", "PmachineId=3", "PStartDate=" + Day(1), "PStartTime=08:00",
                                "PEndDate=" + Day(1), "PEndTime=09:00", "C_target=10", "C_PlanCycletime=360", "C_PlanRunningRate=100", "C_PlanSetuptime=0",
                                "C_reserve1=D-303", "Create=1"), "D-303", "EditCal");
        // Another browser, whose session holds no machine, opens the plan's delete page and confirms.
        using (var other = site.NewClient())
        {
            // The second client has set no conditions, so its session names no machine. Its post
            // carries only the token read from the delete page.
            string form = other.GetAsync($"workplans/Delete/{id}?MachineId=3").Result.Content.ReadAsStringAsync().Result;
            other.PostAsync("workplans/Delete/" + id, new FormUrlEncodedContent(new Dictionary<string, string> {
                ["__RequestVerificationToken"] = Regex.Match(form, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value })).Result.Dispose();
        }
        // The first browser's list no longer shows D-303, which shows the delete used the plan's
        // own machine.
        Assert.DoesNotContain("D-303", Get("workplans/Index"));
    }
}
