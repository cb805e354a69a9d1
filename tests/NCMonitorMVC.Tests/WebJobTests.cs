// The site's jobs through the IIS stand-in, as a browser reaches them: log in, the login check,
// the language.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Xunit;

/// <summary>
/// Shared by all tests of WebJobTests through IClassFixture: it starts one site process on a free
/// local port, waits until the login page answers, logs in once and stops the process in Dispose.
/// </summary>
public class SiteFixture : IDisposable
{
    /// <summary>
    /// Redirects and cookie handling are off, so tests see each 302 with its Location and send
    /// cookies themselves as a header.
    /// </summary>
    public readonly HttpClient Client;
    public readonly string Login;
    private readonly Process host;
    private readonly string tmp;

    public SiteFixture()
    {
        // Listening on port 0 lets the OS pick a free port; the listener stops before the site
        // binds it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // CodeBase gives the test assembly's build folder; the site project is found four folders
        // up from it.
        string dir = Path.GetDirectoryName(new Uri(typeof(SiteFixture).Assembly.CodeBase).LocalPath);
        string site = Path.GetFullPath(Path.Combine(dir, "../../../../005_NCMonitorMVC"));
        // The site runs under mono as IisHost.exe, given the site folder and the port.
        var start = new ProcessStartInfo("mono", $"\"{Path.Combine(dir, "IisHost.exe")}\" \"{site}\" {port}")
        { UseShellExecute = false };
        // Its own folder of compiled views, apart from a site started by hand on the same folder.
        tmp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ncmonitor-tests-" + port)).FullName;
        start.EnvironmentVariables["TMPDIR"] = tmp;
        host = Process.Start(start);
        Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false })
        { BaseAddress = new Uri($"http://127.0.0.1:{port}/"), Timeout = TimeSpan.FromSeconds(120) };
        // Polls the login page every half second; the exception filter lets the failure through
        // from the 61st try, giving start-up about 30 seconds, and a host that exits early is
        // reported with its exit code.
        for (int i = 0; ; i++)
        {
            try { Client.GetAsync("UserAuthentication/Login").Result.Dispose(); break; }
            catch (AggregateException) when (i < 60) { Thread.Sleep(500); if (host.HasExited) throw new Exception("IisHost exited with " + host.ExitCode); }
        }
        Login = LoginCookie(Client.BaseAddress);
    }

    /// <summary>Logs in as admin and gives the login cookie ("lgusr=...") that the site sets.</summary>
    public static string LoginCookie(Uri site)
    {
        // A client of its own with redirects off, so the 302 answer to the login post is read with
        // its Set-Cookie headers.
        using (var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false }) { BaseAddress = site })
        {
            var ok = client.PostAsync("UserAuthentication/Login", new FormUrlEncodedContent(new System.Collections.Generic.Dictionary<string, string> { { "ID", "admin" }, { "PassWord", "admin123" } })).Result;
            // Single requires exactly one lgusr cookie; splitting at ';' drops the attributes and
            // keeps the name=value pair to send back.
            return ok.Headers.GetValues("Set-Cookie").Single(c => c.StartsWith("lgusr=")).Split(';')[0];
        }
    }

    /// <summary>
    /// Blocks on the answer and sends the cookie string as a raw Cookie header, since the shared
    /// client keeps no cookies.
    /// </summary>
    public HttpResponseMessage Send(HttpMethod method, string url, string cookie = null, HttpContent body = null)
    {
        var request = new HttpRequestMessage(method, url) { Content = body };
        if (cookie != null) request.Headers.Add("Cookie", cookie);
        return Client.SendAsync(request).Result;
    }

    public void Dispose()
    {
        Client.Dispose();
        // The process is killed only if still running and then awaited, so its files in the
        // temporary folder are released; a failed delete is ignored.
        if (!host.HasExited) host.Kill();
        host.WaitForExit();
        try { Directory.Delete(tmp, true); } catch (IOException) { }
    }
}

public class WebJobTests : IClassFixture<SiteFixture>
{
    private readonly SiteFixture site;
    public WebJobTests(SiteFixture site) { this.site = site; }

    /// <summary>
    /// Posts the login form without any cookie.
    /// </summary>
    private HttpResponseMessage PostLogin(string id, string password) =>
        site.Send(HttpMethod.Post, "UserAuthentication/Login", null, new FormUrlEncodedContent(new[] {
            new System.Collections.Generic.KeyValuePair<string, string>("ID", id),
            new System.Collections.Generic.KeyValuePair<string, string>("PassWord", password) }));

    [Fact]
    public void LoginAcceptsTheRightPasswordAndRefusesAWrongOrEmptyOne()
    {
        var ok = PostLogin("admin", "admin123");
        Assert.Equal(HttpStatusCode.Found, ok.StatusCode);
        Assert.Equal("/NCList", ok.Headers.Location.OriginalString);
        // The cookie holds a login ticket that scripts can't read, not the password.
        string cookie = ok.Headers.GetValues("Set-Cookie").Single(c => c.StartsWith("lgusr="));
        Assert.Contains("HttpOnly", cookie);
        Assert.DoesNotContain("admin123", cookie);

        // Both posts are sent before the loop; a wrong password and empty fields alike go back to
        // the login page with Message=Error in the query.
        foreach (var bad in new[] { PostLogin("admin", "wrong"), PostLogin("", "") })
        {
            Assert.Equal(HttpStatusCode.Found, bad.StatusCode);
            Assert.StartsWith("/UserAuthentication/Login", bad.Headers.Location.OriginalString);
            Assert.Contains("Message=Error", bad.Headers.Location.OriginalString);
        }
    }

    [Fact]
    public void APageAskedForWithoutAValidLoginCookieGoesToLogin()
    {
        // No cookie, a wrong pair and even the right pair in plain form are each refused; only the
        // ticket cookie from the fixture opens the page.
        foreach (string cookie in new[] { null, "lgusr=admin,wrong", "lgusr=admin,admin123" })
        {
            var refused = site.Send(HttpMethod.Get, "Home/About", cookie);
            Assert.Equal(HttpStatusCode.Found, refused.StatusCode);
            Assert.Equal("/UserAuthentication/Login", refused.Headers.Location.OriginalString);
        }
        var page = site.Send(HttpMethod.Get, "Home/About", site.Login);
        Assert.Equal(HttpStatusCode.OK, page.StatusCode);
        Assert.Contains("Your application description page.", page.Content.ReadAsStringAsync().Result);
    }

    [Fact]
    public void TheLanguageCookieChangesTheTextsOfTheLayout()
    {
        // Sent without the login cookie: Language/Set answers with a redirect to the path of the
        // Referer header and sets the Culture cookie.
        var request = new HttpRequestMessage(HttpMethod.Get, "Language/Set?lang=en");
        request.Headers.Referrer = new Uri(site.Client.BaseAddress, "Home/Contact");
        var saved = site.Client.SendAsync(request).Result;
        Assert.Equal("/Home/Contact", saved.Headers.Location.OriginalString);
        Assert.Contains(saved.Headers.GetValues("Set-Cookie"), c => c.StartsWith("Culture=en"));

        // The Culture cookie, sent next to the login cookie, picks the language of the layout
        // labels checked below.
        string en = site.Send(HttpMethod.Get, "Home/Index", site.Login + "; Culture=en").Content.ReadAsStringAsync().Result;
        string ja = site.Send(HttpMethod.Get, "Home/Index", site.Login + "; Culture=ja").Content.ReadAsStringAsync().Result;
        Assert.Contains("Monitor:", en);
        Assert.Contains("モニタ:", ja);
    }
}
