// The monitoring jobs (status list, group filter, detail table, tiles, tool-life list) through the
// site as a browser reaches them, against db/schema.sql and db/sample.sql loaded into databases of
// their own (ncmtest_*: the collector's tests remake mstatus while they run), then the rules under
// them.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using NCMonitorMVC.Controllers;
using NCMonitorMVC.Models;
using NCMonitorMVC.Resources;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Built once for all tests of the class that uses it: loads the prefixed SQL, copies and repoints
/// the site, starts it under mono on a free port, waits for the login page, then logs in once so
/// every Browser can start from that cookie.
/// </summary>
public class MonitoringSite : IDisposable
{
    /// <summary>
    /// Used in two places that must agree: the SQL rewrite below and the Web.config rewrite, so the
    /// site reads exactly the databases the fixture loaded.
    /// </summary>
    public const string Prefix = "ncmtest_";
    public readonly Uri Base;
    private readonly Process host;
    private readonly string login;
    /// <summary>
    /// A GUID-named temporary folder per fixture, so two runs do not share files; Dispose deletes
    /// it with everything in it.
    /// </summary>
    private readonly string copy = Path.Combine(Path.GetTempPath(), "ncmtest-site-" + Guid.NewGuid().ToString("N"));

    public MonitoringSite()
    {
        // CodeBase is a file URI, so it goes through Uri to become a local path before its
        // directory is taken.
        string dir = Path.GetDirectoryName(new Uri(typeof(MonitoringSite).Assembly.CodeBase).LocalPath);
        // Four levels up from the test output folder; the db and 005_NCMonitorMVC folders are
        // looked up from here, so moving the output folder breaks both.
        string root = Path.GetFullPath(Path.Combine(dir, "../../../.."));
        // The schema and sample data with every database name prefixed.
        Directory.CreateDirectory(copy);
        foreach (string f in new[] { "schema.sql", "sample.sql" })
        {
            // The \b boundaries replace only whole names: mstatus becomes ncmtest_mstatus, while a
            // longer word that merely contains mstatus is left alone.
            File.WriteAllText(Path.Combine(copy, f), Regex.Replace(File.ReadAllText(Path.Combine(root, "db", f)),
                @"\b(msetting|mstatus|mrecord|mholiday|mworking|muserinput)\b", Prefix + "$1"));
        }
        // Schema first, then sample; Psql fails the fixture on any nonzero psql exit, and
        // ON_ERROR_STOP makes the first SQL error end psql with one.
        Psql("-f \"" + Path.Combine(copy, "schema.sql") + "\"");
        Psql("-f \"" + Path.Combine(copy, "sample.sql") + "\"");
        // The site folder with its connection strings pointed at those databases.
        string site = Path.Combine(copy, "site"), src = Path.Combine(root, "005_NCMonitorMVC");
        // Only these four folders are copied, plus Global.asax and a rewritten Web.config below.
        foreach (string d in new[] { "bin", "Views", "App_Data", "App_GlobalResources" })
        {
            foreach (string f in Directory.GetFiles(Path.Combine(src, d), "*", SearchOption.AllDirectories))
            {
                // Cutting src.Length + 1 characters drops the source root and its separator,
                // leaving the path relative to the site folder.
                string to = Path.Combine(site, f.Substring(src.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(f, to);
            }
        }
        File.Copy(Path.Combine(src, "Global.asax"), Path.Combine(site, "Global.asax"));
        // For example, Database=mstatus becomes Database=ncmtest_mstatus; only connection strings
        // whose database name starts with m are changed.
        File.WriteAllText(Path.Combine(site, "Web.config"), File.ReadAllText(Path.Combine(src, "Web.config")).Replace("Database=m", "Database=" + Prefix + "m"));

        // Binding port 0 lets the OS pick a free port; the listener is stopped at once so the host
        // process can take that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Base = new Uri($"http://127.0.0.1:{port}/");
        host = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(dir, "IisHost.exe")}\" \"{site}\" {port}")
        { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
        using (var client = new HttpClient { BaseAddress = Base })
        {
            // Any HTTP answer, whatever its status, counts as started; only a failed connection
            // (an AggregateException from .Result) retries, 500 ms apart, and once i reaches 60
            // the filter is false and the exception fails the fixture after about 30 s.
            for (int i = 0; ; i++)
            {
                try { client.GetAsync("UserAuthentication/Login").Result.Dispose(); break; }
                catch (AggregateException) when (i < 60) { Thread.Sleep(500); }
            }
        }
        // NewBrowser splits this value at '=', so it has to be a single name=value pair.
        login = SiteFixture.LoginCookie(Base);
    }

    /// <summary>
    /// Connects to the postgres database on the local server; the assertion message carries psql's
    /// error output, so a failed statement shows why.
    /// </summary>
    public static void Psql(string args)
    {
        var p = Process.Start(new ProcessStartInfo("psql", "-q -h 127.0.0.1 -U postgres -d postgres -v ON_ERROR_STOP=1 " + args)
        { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
        // Standard error is read to its end before waiting for the exit.
        string err = p.StandardError.ReadToEnd();
        p.WaitForExit();
        Assert.True(p.ExitCode == 0, err);
    }

    /// <summary>A browser: logged in, keeping the cookies the site sets, with the given cookies set.</summary>
    public Browser NewBrowser(params string[] cookies)
    {
        // UseCookies is false so the handler keeps no cookies of its own; Browser writes the
        // Cookie header from its dictionary, which lets a test overwrite one cookie directly.
        var b = new Browser { Client = new HttpClient(new HttpClientHandler { UseCookies = false }) { BaseAddress = Base, Timeout = TimeSpan.FromSeconds(120) } };
        // The name is the text before the first '=' and the value the text between the first and
        // second '=', so "MonitorGroup1Name=Line%20B" stores Line%20B still URL-encoded.
        foreach (string c in new[] { login }.Concat(cookies)) b.Cookies[c.Split('=')[0]] = c.Split('=')[1];
        return b;
    }

    public void Dispose()
    {
        if (!host.HasExited) host.Kill();
        Directory.Delete(copy, true);
    }
}

/// <summary>
/// Holds cookies by name and replays all of them on each request; assigning a name replaces its
/// earlier value.
/// </summary>
public class Browser : IDisposable
{
    public HttpClient Client;
    public readonly System.Collections.Generic.Dictionary<string, string> Cookies = new System.Collections.Generic.Dictionary<string, string>();

    public string Send(HttpMethod method, string url)
    {
        var request = new HttpRequestMessage(method, url);
        // With no cookies the header is sent with an empty value.
        request.Headers.Add("Cookie", string.Join("; ", Cookies.Select(c => c.Key + "=" + c.Value)));
        // A POST carries an empty form-encoded body.
        if (method == HttpMethod.Post) request.Content = new StringContent("", System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
        var r = Client.SendAsync(request).Result;
        if (r.Headers.TryGetValues("Set-Cookie", out var set))
        {
            // For "a=b; path=/" the name is a and the stored value b: the text after the first '='
            // up to the first ';', with every attribute, expiry included, dropped.
            foreach (string c in set) Cookies[c.Split('=')[0]] = c.Split(';')[0].Substring(c.IndexOf('=') + 1);
        }
        string body = r.Content.ReadAsStringAsync().Result;
        // Any status other than 200 after redirects fails the test with the URL and the body the
        // site sent.
        Assert.True(r.StatusCode == HttpStatusCode.OK, url + ": " + body);
        return body;
    }

    public void Dispose() => Client.Dispose();
}

/// <summary>
/// All tests of this class share one MonitoringSite and its databases, so a test that changes a row
/// sets it back before it ends.
/// </summary>
public class MonitoringTests : IClassFixture<MonitoringSite>
{
    private readonly MonitoringSite site;
    public MonitoringTests(MonitoringSite site) { this.site = site; }

    private static string Get(Browser b, string url) => b.Send(HttpMethod.Get, url);

    private static JToken Json(Browser c, string url) => JToken.Parse(Get(c, url));

    /// <summary>
    /// The answer must be a JSON object whose "data" is an array; the cast throws otherwise.
    /// </summary>
    private static JArray Rows(Browser c, string url) => (JArray)Json(c, url)["data"];

    private static string[] Names(JArray rows) => rows.Select(r => (string)r["C_name"]).ToArray();

    [Fact]
    public void StatusListShowsEveryMachineAndFollowsAChangeInMstatus()
    {
        using (var browser = site.NewBrowser())
        {
            Assert.Contains("id=\"ncList\"", Get(browser, "NCList/Index"));
            Rows(browser, "NCList/LoadAllNCStatusData");
            // The second load fills the plan figures of the machines the first one listed.
            JArray rows = Rows(browser, "NCList/LoadAllNCStatusData");
            Assert.Equal(new[] { "SR-30i", "SR-18i", "M-700" }, Names(rows));
            Assert.Equal(new[] { 20, 10, 0 }, rows.Select(r => (int)r["C_status"]).ToArray());
            Assert.Equal("O0100(SHAFT)", (string)rows[0]["WorkName"]);
            Assert.Equal("L-101", (string)rows[0]["WorkplanReserve1"]);
            Assert.Equal(1500, (int)rows[0]["C_preset"]);
            // Count and plan depend on the time of the run, so only their ranges are checked.
            Assert.True((int)rows[0]["C_count"] >= 0 && (int)rows[0]["C_plan"] > 0);
            Assert.Equal("1.23kWh", (string)rows[0]["C_PowerConsumpStr"]);

            // Machine 3 goes from the sample status 0 to 11; the update flag must then read 1 and
            // the third row show 11, and the next command restores 0 for the other tests.
            MonitoringSite.Psql("-d " + MonitoringSite.Prefix + "mstatus -c \"update information set _status = 11 where _id = 3\"");
            Assert.Equal(1, (int)Json(browser, "NCList/GetNCStatusUpdateFlg")["data"]["Status"]);
            Assert.Equal(11, (int)Rows(browser, "NCList/LoadAllNCStatusData")[2]["C_status"]);
            MonitoringSite.Psql("-d " + MonitoringSite.Prefix + "mstatus -c \"update information set _status = 0 where _id = 3\"");
        }
    }

    [Fact]
    public void GroupFilterOffersTheGroupsAndNarrowsTheList()
    {
        // The group cookie is sent as it stands, still URL-encoded.
        using (var browser = site.NewBrowser("MonitorGroup1Name=Line%20B"))
        {
            string menu = Get(browser, "NCList/GroupFilter");
            Assert.Contains("<option value=\"Line A\">", menu);
            Assert.Contains("<option value=\"Line B\" selected=\"selected\">", menu);
            Assert.Equal(new[] { "M-700" }, Names(Rows(browser, "NCList/LoadAllNCStatusData")));
            Assert.Equal(new[] { "M-700" }, Names(Rows(browser, "NCCountupList/LoadData")));
            // The page writes the new choice into the cookie; the list follows once SetGroupFilter
            // has dropped the cached machine list.
            browser.Cookies["MonitorGroup1Name"] = "Line%20A";
            Assert.Equal(new[] { "M-700" }, Names(Rows(browser, "NCList/LoadAllNCStatusData")));
            Assert.Contains("true", browser.Send(HttpMethod.Post, "NCList/SetGroupFilter"));
            Assert.Equal(new[] { "SR-30i", "SR-18i" }, Names(Rows(browser, "NCList/LoadAllNCStatusData")));
        }
    }

    [Fact]
    public void DetailTableShowsOneMachinesAlarmsAndMessages()
    {
        using (var browser = site.NewBrowser())
        {
            string alarmed = Get(browser, "NCDetail/NCDetailTble/2");
            Assert.Contains("SR-18i", alarmed);
            Assert.Contains("EX1001", alarmed);
            Assert.Contains("SPINDLE OVERLOAD", alarmed);
            Assert.Contains("COOLANT LEVEL LOW", alarmed);
            Assert.DoesNotContain("class=\"message\"", alarmed);
            string waiting = Get(browser, "NCDetail/NCDetailTble/3");
            Assert.Contains("CHANGE BAR STOCK", waiting);
            Assert.DoesNotContain("class=\"alarm\"", waiting);
            // An unknown machine gives an empty table.
            string unknown = Get(browser, "NCDetail/NCDetailTble/999");
            Assert.DoesNotContain("class=\"alarm\"", unknown);
            Assert.DoesNotContain("SR-", unknown);
        }
    }

    [Fact]
    public void TilesShowTheMachinesAndStepThroughTheModes()
    {
        // With the alarm filter cookie set to false, all three machines get a tile.
        using (var browser = site.NewBrowser("NCListAlarmFilter=false"))
        {
            Assert.Contains("id=\"tiles\"", Get(browser, "NCStatusTiling/Index"));
            string current = Get(browser, "NCStatusTiling/CurrentTiling?add=0");
            Assert.Contains("id=\"currentTiles\"", current);
            // Counts the tiles, one per machine in the sample data.
            Assert.Equal(3, Regex.Matches(current, "class=\"tile\"").Count);
            Assert.Contains("O0200(FLANGE)", current);
            // One mode back from 0 is 5 (water level), forward again 0, then 4 (tachometer).
            Assert.Contains("id=\"levelTiles\"", Get(browser, "NCStatusTiling/CurrentTiling?add=1"));
            Assert.Contains("id=\"currentTiles\"", Get(browser, "NCStatusTiling/CurrentTiling?add=2"));
            // Its answer is not checked: add=1 steps one mode back (0 to 5 above), so this step
            // lands on 5 again and the next one on 4.
            Get(browser, "NCStatusTiling/CurrentTiling?add=1");
            Assert.Contains("id=\"tachoTiles\"", Get(browser, "NCStatusTiling/CurrentTiling?add=1"));
        }
        // A rise of the alarm count turns the alarm filter on: only the machine in alarm is shown.
        using (var browser = site.NewBrowser("NCListAlarmCounter=0"))
        {
            Get(browser, "NCStatusTiling/Index");
            string filtered = Get(browser, "NCStatusTiling/CurrentTiling?add=0");
            // Exactly one tile, for machine 2 (SR-18i), the one the status list test shows with
            // status 10.
            Assert.Single(Regex.Matches(filtered, "class=\"tile\""));
            Assert.Contains("data-machine=\"2\"", filtered);
        }
    }

    [Fact]
    public void ToolLifeListShowsEachMachinesCountersAndNotices()
    {
        using (var browser = site.NewBrowser())
        {
            Assert.Contains("id=\"toolList\"", Get(browser, "NCCountupList/Index"));
            Assert.Equal(new[] { "SR-30i", "SR-18i", "M-700" }, Names(Rows(browser, "NCCountupList/LoadData")));
            // isAll=1 asks for every tool of machine 1.
            JArray tools = Rows(browser, "NCCountupList/LoadMachineTlcInfo/1?isAll=1");
            // Notice when what is left is at or under the notice value: 5 of 10, 380 of 50, 1 h of 1 h.
            Assert.Equal(new[] { 1, 0, 1 }, tools.Select(t => (int)t["isNotice"]).ToArray());
            Assert.Equal("5", (string)tools[0]["remaineDisp"]);
            // The third tool counts hours, not parts: it shows no preset, and its 1 h notice is
            // shown as 60.
            Assert.Equal("---", (string)tools[2]["presetDisp"]);
            Assert.Equal("60", (string)tools[2]["noticeDisp"]);
            // GetStatus answers with a plain object, not one under "data".
            Assert.Equal(0, (int)Json(browser, "NCCountupList/GetStatus")["isCollectorError"]);
        }
    }

    [Fact]
    public void StatusCodesGiveTheirColourAndLabelAndOthersBlackAndNone()
    {
        // Rows of code, colour, label; 5 is none of the listed codes, so it must give black and an
        // empty label.
        var expected = new object[,] {
            { -1, "#808080", SharedString.NCStatusNo }, { 0, "#0000FF", SharedString.NCStatus0 }, { 1, "#00FFFF", SharedString.NCStatus1 },
            { 10, "#FF0000", SharedString.NCStatus10 }, { 11, "#FFFF00", SharedString.NCStatus11 }, { 20, "#90EE90", SharedString.NCStatus20 },
            { 5, "#000000", "" } };
        for (int i = 0; i < expected.GetLength(0); i++)
        {
            // The array holds boxed ints, and a direct cast of a boxed int to short would throw;
            // Convert.ToInt16 unboxes and narrows.
            var rec = new NCStatusRecord { C_status = Convert.ToInt16(expected[i, 0]) };
            Assert.Equal(expected[i, 1], rec.GetStatusColor());
            Assert.Equal(expected[i, 2], rec.GetStatuLabel());
        }
    }

    [Fact]
    public void ProgressCountsWholeCyclesAndMarksAnUnknownTarget()
    {
        // 8 h 89 s is 28,889 s, and 28,889 / 90 = 320.98, so 320 whole cycles; 240 of 320 is 75 %,
        // 350 − 320 = 30, and 400 of the 600 target is 66.67 % to two places.
        var p = new ProgressInfo2 { CycleTime = TimeSpan.FromSeconds(90), CurTotalRunTime = TimeSpan.FromHours(8) + TimeSpan.FromSeconds(89), PlanType = ProgressInfo2.PlanDB, WorkPlan = new workplan { C_target = 600 } };
        Assert.Equal(320, p.CurTotalCount);
        Assert.Equal(75.0, p.GetTotalProgressRate(240));
        Assert.Equal(30, p.GetTotalProgressDiff(350));
        Assert.Equal(66.67, p.GetTotalAchievementRate(400));
        Assert.Equal(0.0, p.GetTotalAchievementRate(0));
        // A zero cycle time gives no count, so each figure comes back as its own marker: −1, −1.0
        // and −9999999.
        p.CycleTime = TimeSpan.Zero;
        Assert.Equal(-1, p.CurTotalCount);
        Assert.Equal(-1.0, p.GetTotalProgressRate(240));
        Assert.Equal(-9999999, p.GetTotalProgressDiff(350));
        // One second over a one-tick cycle would be 10,000,000 cycles; the count is expected to
        // show as 999999 instead.
        var preset = new ProgressInfo2 { CycleTime = TimeSpan.FromTicks(1), CurTotalRunTime = TimeSpan.FromSeconds(1), PlanType = ProgressInfo2.PlanMcPreset1d };
        Assert.Equal(999999, preset.CurTotalCount);
    }

    [Fact]
    public void ToolNoticeStagesFollowRisingNoticeHours()
    {
        // The method is private, so it is found by name through reflection; renaming it breaks
        // this test only when it runs.
        MethodInfo stage = typeof(NCCountupListController).GetMethod("CheckNoticeNum", BindingFlags.NonPublic | BindingFlags.Instance);
        short Stage(double hoursLeft, int h1, int h2, int h3) =>
            (short)stage.Invoke(new NCCountupListController(), new object[] { TimeSpan.FromHours(hoursLeft), h1, h2, h3 });
        // With notice hours 2, 4 and 8: 1 h left gives stage 1, 3 h stage 2, 5 h stage 3, 8 h no
        // stage; a notice hour of 0 gives 0 in the two cases below.
        Assert.Equal(1, Stage(1, 2, 4, 8));
        Assert.Equal(2, Stage(3, 2, 4, 8));
        Assert.Equal(3, Stage(5, 2, 4, 8));
        Assert.Equal(0, Stage(8, 2, 4, 8));
        Assert.Equal(0, Stage(1, 0, 4, 8));
        Assert.Equal(0, Stage(3, 2, 0, 8));
    }

    [Fact]
    public void RemainingTimeCutsTheCycleTimeToTenthsOfASecond()
    {
        MethodInfo remaining = typeof(NCCountupListController).GetMethod("GetRemaineTimeCountUp", BindingFlags.NonPublic | BindingFlags.Instance);
        TimeSpan Left(int ms)
        {
            // The null slot stands for the out parameter; Invoke writes the method's out value
            // back into args[1].
            var args = new object[] { new NCCountupListController.CalcDataCountup { stscntr = 1, preset = 10, count = 0, cycleTime = new TimeSpan(0, 0, 0, 30, ms) }, null };
            Assert.True((bool)remaining.Invoke(new NCCountupListController(), args));
            return (TimeSpan)args[1];
        }
        // 10 cycles left: 30.456 s counts as 30.4 s, and 30.045 s as 30.0 s.
        Assert.Equal(TimeSpan.FromSeconds(304), Left(456));
        // Cutting, not rounding: 30.456 s would round to 30.5 s, but the expected 304 s is 10 ×
        // 30.4 s.
        Assert.Equal(TimeSpan.FromSeconds(300), Left(45));
    }
}
