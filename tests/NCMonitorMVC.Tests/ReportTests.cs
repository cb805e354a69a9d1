// The report jobs (conditions page, machining record of one machine, of a group and per program,
// processing and status record (one machine or all), the day view, alarms, CSV download) through the site as a browser
// reaches them: PageCondition/Update stores the conditions, the report controller reads them with
// [PageCondition] and asks its service. Against db/schema.sql and db/sample.sql (its fixed report day
// 2024-06-03) loaded into databases of their own (ncmreport_*); then the rules under the reports.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

public class ReportSite : IDisposable
{
    public const string Prefix = "ncmreport_";
    public readonly Uri Base;
    private readonly System.Diagnostics.Process host;
    private readonly string copy = Path.Combine(Path.GetTempPath(), "ncmreport-site-" + Guid.NewGuid().ToString("N"));

    public ReportSite()
    {
        string dir = Path.GetDirectoryName(new Uri(typeof(ReportSite).Assembly.CodeBase).LocalPath);
        string root = Path.GetFullPath(Path.Combine(dir, "../../../..")), src = Path.Combine(root, "005_NCMonitorMVC");
        Directory.CreateDirectory(copy);
        foreach (string f in new[] { "schema.sql", "sample.sql" })
        {
            File.WriteAllText(Path.Combine(copy, f), Regex.Replace(File.ReadAllText(Path.Combine(root, "db", f)),
                @"\b(msetting|mstatus|mrecord|mholiday|mworking|muserinput)\b", Prefix + "$1"));
            Psql(null, "-f \"" + Path.Combine(copy, f) + "\"");
        }
        foreach (string f in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
        {
            string rel = f.Substring(src.Length + 1);
            // Without App_Data/UserDictionary.txt the site asks for no login (its own rule).
            if (rel.StartsWith("src") || rel.StartsWith("obj") || rel.EndsWith("UserDictionary.txt")) continue;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(copy, "site", rel)));
            File.Copy(f, Path.Combine(copy, "site", rel));
        }
        File.WriteAllText(Path.Combine(copy, "site", "Web.config"), File.ReadAllText(Path.Combine(src, "Web.config")).Replace("Database=m", "Database=" + Prefix + "m"));
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Base = new Uri($"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/");
        probe.Stop();
        host = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", $"\"{Path.Combine(dir, "IisHost.exe")}\" \"{Path.Combine(copy, "site")}\" {Base.Port}") { UseShellExecute = false });
        for (int i = 0; ; i++)
        {
            try { new WebClient().DownloadString(new Uri(Base, "UserAuthentication/Login")); break; }
            catch (WebException) when (i < 60) { Thread.Sleep(500); }
        }
    }

    public static void Psql(string db, string args)
    {
        var p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("psql", "-q -h 127.0.0.1 -U postgres -v ON_ERROR_STOP=1 -d " + (db == null ? "postgres" : Prefix + db) + " " + args)
        { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
        string err = p.StandardError.ReadToEnd();
        p.WaitForExit();
        Assert.True(p.ExitCode == 0, err);
    }

    public void Dispose()
    {
        if (!host.HasExited) host.Kill();
        Directory.Delete(copy, true);
    }
}

public class ReportTests : IClassFixture<ReportSite>
{
    private readonly ReportSite site;
    public ReportTests(ReportSite site) { this.site = site; }

    private HttpClient NewClient() =>
        new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = site.Base, Timeout = TimeSpan.FromSeconds(120) };

    /// <summary>The conditions form of a report filled in and sent with one of its buttons; the answer after the redirects.</summary>
    private HttpResponseMessage Report(string page, int machine, string start, string end, int span, string button = "update", string group1 = "", HttpClient client = null, string action = "Index")
    {
        client = client ?? NewClient();
        string[] s = start.Split(' '), e = end.Split(' ');
        var form = new Dictionary<string, string> {
            ["PageName"] = page, ["ActionName"] = action, ["BDate"] = "True", ["BSpanTime"] = "True", ["BMachineName"] = "True",
            ["BGroupName"] = "True", ["BDownload"] = "True", ["BMultiMachine"] = "True", ["StartDate"] = s[0], ["StartTime"] = s[1],
            ["EndDate"] = e[0], ["EndTime"] = e[1], ["SpanTime"] = span.ToString(), ["MachineID"] = machine.ToString(),
            ["Group1Name"] = group1, ["Group2Name"] = "", [button] = "x" };
        var r = client.PostAsync("PageCondition/Update", new FormUrlEncodedContent(form)).Result;
        Assert.True(r.StatusCode == HttpStatusCode.OK, r.Content.ReadAsStringAsync().Result);
        return r;
    }

    /// <summary>The page's main part as its texts, one cell a field: "a|b|c".</summary>
    private static string Cells(HttpResponseMessage r)
    {
        string html = r.Content.ReadAsStringAsync().Result;
        html = html.Substring(html.IndexOf("<main>"));
        return string.Join("|", Regex.Replace(html, "<[^>]*>", "\n").Split('\n').Select(t => WebUtility.HtmlDecode(t).Trim()).Where(t => t != ""));
    }

    private const string Day = "06/03/2024 08:00", Day16 = "06/03/2024 16:00";

    [Fact]
    public void AReportWithoutConditionsOpensTheConditionsPageAndAnEmptyMachineStaysThere()
    {
        using (var client = NewClient())
        {
            var r = client.GetAsync("MachiningRecord/Index").Result;
            Assert.Equal("/PageCondition", r.RequestMessage.RequestUri.AbsolutePath);
            string page = r.Content.ReadAsStringAsync().Result;
            Assert.Contains("<option value=\"1\" >SR-30i</option>", page);
            Assert.Contains("<option value=\"-1\" >", page);
            Assert.Contains("<option >Line A</option>", page);
            Assert.Contains("name=\"update\"", page);
            Assert.DoesNotContain("name=\"download\"", page);
            Assert.Contains("name=\"download\"", client.GetAsync("NCAlert/Index").Result.Content.ReadAsStringAsync().Result);

            r = Report("MachiningRecord", 0, Day, Day16, 8, client: client);
            Assert.Equal("/PageCondition", r.RequestMessage.RequestUri.AbsolutePath);
            Assert.Contains("PageName=MachiningRecord", r.RequestMessage.RequestUri.Query);
        }
    }

    [Fact]
    public void MachiningRecordOfOneMachineShowsEachProgramWithCountsRunningRateAndCycleTime()
    {
        string rows = Cells(Report("MachiningRecord", 1, Day, Day16, 8));
        // O1000: 120 parts less the 5 entered as defective, 3 h running, cycles 80/90/130 s.
        Assert.Contains("06/03/2024(Mon) 08:00|06/03/2024(Mon) 11:00|O1000(SHAFT-A)|100|115|5|3:00:00|100|0:01:30.0", rows);
        // The program change at 13:00 starts a row; its counter at 16:00 lies at the window end.
        Assert.Contains("06/03/2024(Mon) 13:00|06/03/2024(Mon) 15:00|O2000(SHAFT-B)|60|60|0|2:00:00|100|0:02:00.0", rows);
    }

    [Fact]
    public void MachiningRecordOfAGroupListsItsMachinesOnly()
    {
        string rows = Cells(Report("PluralMachiningRecord", -1, Day, Day16, 8, group1: "Line A"));
        Assert.Contains("SR-30i|Line A|Lathe|06/03/2024(Mon) 08:00|06/03/2024(Mon) 11:00|O1000(SHAFT-A)|100|115|5|3:00:00|100|0:01:30.0", rows);
        Assert.Contains("SR-18i|Line A|Lathe|06/03/2024(Mon) 08:00|06/03/2024(Mon) 12:00|O2100(FLANGE-A)|100|100|0|4:00:00|100|0:02:24.0", rows);
        Assert.DoesNotContain("M-700", rows);
        // One machine chosen on the group page goes to the page of one machine.
        Assert.Equal("/MachiningRecord", Report("PluralMachiningRecord", 2, Day, Day16, 8).RequestMessage.RequestUri.AbsolutePath);
    }

    [Fact]
    public void MachiningRecordDetailGivesEachProgramItsTimePerStatus()
    {
        string rows = Cells(Report("MachiningRecordDetail", 1, Day, Day16, 8));
        // O1000 from its MEM start at 08:00 to the next one at 13:00: 3 h machining, 1 h alarm, 1 h stopped.
        Assert.Contains("O1000(SHAFT-A)|100|115|5|3:00:00|100|0:01:30.0|" + Label(20) + ": 3:00:00 (60%)|" + Label(0) + ": 1:00:00 (20%)|" + Label(10) + ": 1:00:00 (20%)", rows);
        Assert.Contains("O2000(SHAFT-B)|60|60|0|2:00:00|100|0:02:00.0|" + Label(20) + ": 3:00:00 (100%)", rows);
    }

    private static string Label(short status) => new NCMonitorMVC.Models.NCStatusRecord { C_status = status }.GetStatuLabel();

    [Fact]
    public void ProcessingSplitsThePeriodBySpanWithPlanCountsAndRunningRates()
    {
        string rows = Cells(Report("NCProcessing", 1, Day, Day16, 4));
        // 08:00-12:00: 3 of 4 h running; 12:00-16:00: 2 of 4 h (the 16:00 counter opens the next period); total 5 of 8 h.
        Assert.Contains("06/03/2024(Mon) 08:00|06/03/2024(Mon) 12:00|O1000(SHAFT-A)|16|115|5|3:00:00|75|0:01:30.0|16|115|5|3:00:00|75|", rows);
        Assert.Contains("06/03/2024(Mon) 12:00|06/03/2024(Mon) 16:00|O1000(SHAFT-A)|10|60|0|2:00:00|50|0:02:00.0|20|175|5|5:00:00|62.5", rows);
    }

    [Fact]
    public void ACounterDropInTheLastPeriodCountsInItsTotalDefectiveToo()
    {
        // With drops counted, machine 2's counter falling from 100 to 90 at 13:00 makes 10 defective.
        ReportSite.Psql("msetting", "-c \"DELETE FROM page WHERE _key = 'MachiningRecCountDec'; INSERT INTO page (_id, _key, _value) VALUES (0, 'MachiningRecCountDec', 1)\"");
        ReportSite.Psql("mrecord", "-c \"INSERT INTO chgtmrecord_2 (_sno, _time) VALUES (503, '2024-06-03 13:00'); INSERT INTO cntrecord_2 (_chgtmsno, _count, _cycletime, _preset, _runningtime) VALUES (503, 90, '0', 100, '4 h')\"");
        try
        {
            // The last row: program, plan, actual, defective, running time, rate, cycle, then the totals.
            Assert.Matches(@"16:00\|O2100\(FLANGE-A\)\|\d+\|\d+\|10\|[^|]*\|[^|]*\|[^|]*\|\d+\|\d+\|10\|", Cells(Report("NCProcessing", 2, Day, Day16, 4)));
        }
        finally
        {
            ReportSite.Psql("mrecord", "-c \"DELETE FROM cntrecord_2 WHERE _chgtmsno = 503; DELETE FROM chgtmrecord_2 WHERE _sno = 503\"");
            ReportSite.Psql("msetting", "-c \"DELETE FROM page WHERE _key = 'MachiningRecCountDec'\"");
        }
    }

    [Fact]
    public void StatusRecordAndItsDayViewGiveTheTimePerStatus()
    {
        string rows = Cells(Report("NCStatusRecord", 1, Day, Day16, 4));
        Assert.Contains("20|" + Label(20) + "|6:00:00|75|", rows);
        Assert.Contains("0|" + Label(0) + "|1:00:00|12.5|", rows);
        Assert.Contains("10|" + Label(10) + "|1:00:00|12.5|", rows);
        Assert.Contains("06/03/2024(Mon) 11:30:00|10|" + Label(10) + "|0:40:00|8.33|EX2042 COOLANT LEVEL LOW", rows);
        // The day view takes whole days: 06-03 from midnight (no data before 07:30), 06-04 stopped all day.
        rows = Cells(Report("NCStatusRecordDayView", 1, Day, "06/04/2024 08:00", 24));
        Assert.Contains("06/03/2024(Mon)|" + Label(-1) + "|7:30:00|31.25|", rows);
        Assert.Contains("06/03/2024(Mon)|" + Label(20) + "|6:00:00|25|", rows);
        Assert.Contains("06/04/2024(Tue)|" + Label(0) + "|24:00:00|100|", rows);
        // All machines at once is not a day view: back to its conditions.
        Assert.Equal("/PageCondition", Report("NCStatusRecordDayView", -1, Day, Day16, 24).RequestMessage.RequestUri.AbsolutePath);
    }

    /// <summary>A page of all machines or a group split at each machine's heading: name, then its table's cells.</summary>
    private static Dictionary<string, string> PerMachine(HttpResponseMessage r) =>
        Regex.Split(Cells(r), @"\|(?=(?:SR-30i|SR-18i|M-700)\|)").Skip(1).ToDictionary(p => p.Substring(0, p.IndexOf('|')));

    [Fact]
    public void ProcessingOfAllMachinesOrAGroupShowsEachMachineAsItsOwnPageDoes()
    {
        // 全機 on the processing conditions goes on to the page of all machines.
        var m = PerMachine(Report("NCProcessing", -1, Day, Day16, 4));
        Assert.Equal(new[] { "SR-30i", "SR-18i", "M-700" }, m.Keys);
        Assert.Contains("|06/03/2024(Mon) 08:00|06/03/2024(Mon) 12:00|O1000(SHAFT-A)|16|115|5|3:00:00|75|0:01:30.0|16|115|5|3:00:00|75|", m["SR-30i"]);
        Assert.Contains("|06/03/2024(Mon) 12:00|06/03/2024(Mon) 16:00|O1000(SHAFT-A)|10|60|0|2:00:00|50|0:02:00.0|20|175|5|5:00:00|62.5", m["SR-30i"]);
        Assert.Equal(new[] { "SR-30i", "SR-18i" }, PerMachine(Report("PluralNCProcessing", -1, Day, Day16, 4, group1: "Line A")).Keys);
        Assert.Equal("/NCProcessing", Report("PluralNCProcessing", 1, Day, Day16, 4).RequestMessage.RequestUri.AbsolutePath);
    }

    [Fact]
    public void StatusRecordOfAGroupShowsEachMachineAsItsOwnPageDoes()
    {
        var m = PerMachine(Report("NCStatusRecord", -1, Day, Day16, 4, group1: "Line A"));
        Assert.Equal(new[] { "SR-30i", "SR-18i" }, m.Keys);
        Assert.Contains("|20|" + Label(20) + "|6:00:00|75|0|" + Label(0) + "|1:00:00|12.5|10|" + Label(10) + "|1:00:00|12.5|", m["SR-30i"]);
        Assert.Contains("|0|" + Label(0) + "|4:00:00|50|20|" + Label(20) + "|4:00:00|50|", m["SR-18i"]);
        Assert.Equal("/NCStatusRecord", Report("PluralNCStatusRecord", 2, Day, Day16, 4).RequestMessage.RequestUri.AbsolutePath);
    }

    [Fact]
    public void AlarmReportRanksByCountOrByTimeWithItsGraphs()
    {
        using (var client = NewClient())
        {
            string rows = Cells(Report("NCAlert", 1, Day, Day16, 4, client: client));
            Assert.Matches(@"\|EX1001\|SPINDLE OVERLOAD\|2\|66\.67\|20[^|]*\|33\.33\|EX2042\|COOLANT LEVEL LOW\|1\|33\.33\|40[^|]*\|66\.67\|", rows);
            Assert.Contains("|EX1001|66.67％|EX2042|33.33％|", rows);
            Assert.Contains("|EX1001|2|EX2042|1", rows);
            // Unit 1 (time) on the same conditions: the 40 minutes of EX2042 come first.
            rows = Cells(client.GetAsync("NCAlert/Index?unit=1").Result);
            Assert.Matches(@"\|EX2042\|COOLANT LEVEL LOW\|1\|33\.33\|40[^|]*\|66\.67\|EX1001\|", rows);
            Assert.Contains("|EX2042|66.67％|EX1001|33.33％|", rows);
        }
        // A group holding no alarm of the day gives an empty table.
        Assert.DoesNotContain("EX", Cells(Report("NCAlert", -1, Day, Day16, 4, group1: "Line B")));
    }

    [Fact]
    public void AlarmReportOfAllMachinesShowsTheOthersWhileANewMachineHasNoHistoryYet()
    {
        // Registered, but 003 makes its history tables only at its next start.
        ReportSite.Psql("msetting", "-c \"INSERT INTO registermcn (_sno, _id, _group, _group2, _name, _ipaddress, _portno, _ncmaker, _ncmodel) VALUES (9, 9, 'Line A', 'Lathe', 'NEW-9', '127.0.0.1', 8199, 'FANUC', '30i')\"");
        try
        {
            Assert.Contains("|EX1001|SPINDLE OVERLOAD|2|", Cells(Report("NCAlert", -1, Day, Day16, 4)));
        }
        finally
        {
            ReportSite.Psql("msetting", "-c \"DELETE FROM registermcn WHERE _id = 9\"");
        }
    }

    [Fact]
    public void CsvDownloadHoldsTheConditionsAndThePagesSection()
    {
        var r = Report("NCAlert", 1, Day, Day16, 4, "download");
        Assert.Equal("text/csv", r.Content.Headers.ContentType.MediaType);
        Assert.Equal("AlarmAnalysis_SR-30i_2024_06_03.csv", r.Content.Headers.ContentDisposition.FileName);
        string[] lines = r.Content.ReadAsStringAsync().Result.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
        Assert.EndsWith(",SR-30i", lines[0]);
        Assert.Equal(new[] { "EX1001,SPINDLE OVERLOAD,2,66.67,0:20:0,33.33", "EX2042,COOLANT LEVEL LOW,1,33.33,0:40:0,66.67" },
            lines.SkipWhile(l => !l.StartsWith(NCMonitorMVC.Resources.SharedString.McnAlarm + ",")).Skip(1).Take(2));
        Assert.Contains("SR-30i,EX2042,COOLANT LEVEL LOW,06/03/2024 11:30,Mon,0:40:0", lines);

        r = Report("MachiningRecord", 1, Day, Day16, 8, "download");
        Assert.Equal("ProductionHist_SR-30i_2024_06_03.csv", r.Content.Headers.ContentDisposition.FileName);
        string csv = r.Content.ReadAsStringAsync().Result;
        Assert.Contains("06/03/2024 08:00,Mon,06/03/2024 11:00,Mon,O1000(SHAFT-A),115,5,3:0:0,100,0:1:40.0,0:1:30.0", csv);
        Assert.Contains("O2000(SHAFT-B),60,0,2:0:0,100,0:2:0.0,0:2:0.0", csv);
    }

    [Fact]
    public void CycleTimeShowsTheMedianOrAfterTheSettingTheAverage()
    {
        Assert.Contains("O1000(SHAFT-A)|100|115|5|3:00:00|100|0:01:30.0", Cells(Report("MachiningRecord", 1, Day, Day16, 8)));
        ReportSite.Psql("msetting", "-c \"UPDATE page SET _value = 2 WHERE _key = 'MachiningCycleTimeType'\"");
        try
        {
            // (80 + 90 + 130) / 3 = 100 s.
            Assert.Contains("O1000(SHAFT-A)|100|115|5|3:00:00|100|0:01:40.0", Cells(Report("MachiningRecord", 1, Day, Day16, 8)));
        }
        finally
        {
            ReportSite.Psql("msetting", "-c \"UPDATE page SET _value = 1 WHERE _key = 'MachiningCycleTimeType'\"");
        }
    }

    [Fact]
    public void PeriodsStartAtTheWorkStartAndAHolidayCountsNoTime()
    {
        // From 06:00 with 4 h spans the first period ends at the 08:00 work start.
        string rows = Cells(Report("NCProcessing", 1, "06/03/2024 06:00", Day16, 4));
        Assert.Contains("06/03/2024(Mon) 06:00|06/03/2024(Mon) 08:00|", rows);
        Assert.Contains("06/03/2024(Mon) 08:00|06/03/2024(Mon) 12:00|O1000(SHAFT-A)|16|115|5|3:00:00|75|0:01:30.0|16|115|5|3:00:00|50|", rows);
        // Daily spans over the holiday 06-04: it has no plan and no time, so the total stays 6 of 24 h.
        rows = Cells(Report("NCProcessing", 1, Day, "06/05/2024 08:00", 24));
        Assert.Contains("06/03/2024(Mon) 08:00|06/04/2024(Tue) 08:00|O1000(SHAFT-A)|100|205|5|6:00:00|25|", rows);
        Assert.Contains("06/04/2024(Tue) 08:00|06/05/2024(Wed) 08:00|O2000(SHAFT-B)|0|0|0|0:00:00|0|0:00:00.0|0|205|5|6:00:00|25", rows);
    }

    [Fact]
    public void AMistypedDateShowsTheConditionsPageAgain()
    {
        Assert.Equal("/PageCondition", Report("MachiningRecord", 1, "2024-06-03 08:00", Day16, 8).RequestMessage.RequestUri.AbsolutePath);
    }
}
