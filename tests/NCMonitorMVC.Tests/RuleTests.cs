// The rules the jobs rest on: the report filter's use of the conditions in TempData, and the
// reading of App_Data/UserDictionary.txt and the login cookie, the plural reports' machine query.
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;
using System.Web.Security;
using NCMonitorMVC.Controllers;
using NCMonitorMVC.Filters;
using NCMonitorMVC.Models;
using NCMonitorMVC.Services;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// Builds a filter context around the controller with an empty, writable ActionParameters, so
    /// the filter can add "PageItem"; no HTTP context or action descriptor is set.
    /// </summary>
    private static ActionExecutingContext Executing(Controller controller)
    {
        return new ActionExecutingContext { Controller = controller, ActionParameters = new System.Collections.Generic.Dictionary<string, object>() };
    }

    [Fact]
    public void PageConditionFillsPageItemFromTempDataAndKeepsItElseJumpsToTheConditionPage()
    {
        var controller = new MachiningRecordController();
        var start = new DateTimeOffset(2024, 5, 1, 8, 0, 0, TimeSpan.FromHours(9));
        // All six condition keys are set, Group2Name to null; a null entry is still a key, which
        // the count of six checked at the end relies on.
        controller.TempData["MachineId"] = 3;
        controller.TempData["StartDateTime"] = start;
        controller.TempData["EndDateTime"] = start.AddDays(1);
        controller.TempData["SpanTime"] = TimeSpan.FromHours(8);
        controller.TempData["Group1Name"] = "G1";
        controller.TempData["Group2Name"] = null;
        var context = Executing(controller);
        new PageConditionAttribute().OnActionExecuting(context);

        // A null Result lets the action run; the filter only sets a Result when the conditions are
        // missing, as the second half shows.
        Assert.Null(context.Result);
        // The conditions reach the action as the parameter named "PageItem"; StartDateTime is not
        // checked here but is among the six saved keys.
        var item = (PageConditionItem)context.ActionParameters["PageItem"];
        Assert.Equal(3, item.MachineId);
        Assert.Equal(start.AddDays(1), item.EndDateTime);
        Assert.Equal(TimeSpan.FromHours(8), item.SpanTime);
        Assert.Equal("G1", item.Group1Name);
        Assert.Null(item.Group2Name);
        // MVC drops TempData keys that were read unless they were kept, so six saved entries mean
        // the filter read every condition and still left all of them for the next request.
        var provider = new KeptTempData();
        controller.TempData.Save(new ControllerContext(), provider);
        Assert.Equal(6, provider.Saved.Count);

        // A new controller has empty TempData, so the filter must redirect instead of filling the
        // parameter.
        var empty = Executing(new MachiningRecordController());
        new PageConditionAttribute().OnActionExecuting(empty);
        var jump = Assert.IsType<RedirectToRouteResult>(empty.Result);
        // The route values name the PageCondition controller and carry the page that was asked for
        // as PageName.
        Assert.Equal("PageCondition", jump.RouteValues["controller"]);
        Assert.Equal("MachiningRecord", jump.RouteValues["PageName"]);
        Assert.False(empty.ActionParameters.ContainsKey("PageItem"));
    }

    /// <summary>
    /// Loads nothing and keeps the dictionary handed to SaveTempData, so the test can count the
    /// entries TempData would persist.
    /// </summary>
    private class KeptTempData : ITempDataProvider
    {
        public System.Collections.Generic.IDictionary<string, object> Saved;
        public System.Collections.Generic.IDictionary<string, object> LoadTempData(ControllerContext c) => null;
        public void SaveTempData(ControllerContext c, System.Collections.Generic.IDictionary<string, object> values) => Saved = values;
    }

    [Fact]
    public void UserDictionaryIsReadAsShiftJisIdPasswordLinesAndOtherLinesAreSkipped()
    {
        // A fresh folder per run keeps this user file apart from any other.
        string site = Path.Combine(Path.GetTempPath(), "ncmonitor-users-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(site, "App_Data"));
        // Two valid ID,password lines (one with a non-ASCII ID), one line without a comma and one
        // with three fields; the non-ASCII login below only matches if the service decodes the
        // file as Shift-JIS.
        File.WriteAllText(Path.Combine(site, "App_Data", "UserDictionary.txt"),
            "admin,admin123\r\n佐藤,pw1\r\nno-comma\r\nx,y,z\r\n", Encoding.GetEncoding("shift-jis"));
        // The service finds the file through HttpContext.Current.Server.MapPath, as in a request.
        var domain = AppDomain.CurrentDomain;
        // These AppDomain entries make HttpRuntime treat the temporary folder as the application
        // root at "/", so MapPath resolves App_Data inside it.
        domain.SetData(".appPath", site + "/");
        domain.SetData(".appVPath", "/");
        domain.SetData(".hostingVirtualPath", "/");
        domain.SetData(".hostingInstallDir", Path.GetDirectoryName(typeof(HttpRuntime).Assembly.Location));
        domain.SetData(".appDomain", "*");
        // A worker request with empty page and query is enough for an HttpContext whose
        // Server.MapPath works.
        HttpContext.Current = new HttpContext(new SimpleWorkerRequest("", "", TextWriter.Null));
        try
        {
            var service = new UserAuthenticationService();
            Assert.Equal(1, service.IsUserCheck());
            Assert.Equal(1, service.CheckUserInfo(new LoginInfo { ID = "佐藤", PassWord = "pw1" }));
            // The login cookie is an unexpired ticket of a user in the file, never ID and password.
            Assert.Equal(1, service.CheckCookieUser(FormsAuthentication.Encrypt(new FormsAuthenticationTicket("admin", true, 10))));
            Assert.Equal(0, service.CheckCookieUser(FormsAuthentication.Encrypt(new FormsAuthenticationTicket("nobody", true, 10))));
            // Issued eleven days ago and expired yesterday: a known user with a lapsed ticket is
            // refused.
            Assert.Equal(0, service.CheckCookieUser(FormsAuthentication.Encrypt(new FormsAuthenticationTicket(1, "admin", DateTime.Now.AddDays(-11), DateTime.Now.AddDays(-1), true, ""))));
            // The plain "ID,password" form is refused as a cookie even with the right pair.
            Assert.Equal(0, service.CheckCookieUser("admin,admin123"));
            // The three-field line is skipped, not read as ID "x" with password "y,z".
            Assert.Equal(0, service.CheckUserInfo(new LoginInfo { ID = "x", PassWord = "y,z" }));
            // The line without a comma gives no user with an empty password.
            Assert.Equal(0, service.CheckUserInfo(new LoginInfo { ID = "no-comma", PassWord = "" }));
        }
        finally
        {
            // Runs even when an assertion fails, so later tests see neither this HttpContext nor
            // the file.
            HttpContext.Current = null;
            Directory.Delete(site, true);
        }
    }

    /// <summary>
    /// A repeated ID must not stop the file from loading, neither for the other users nor for the
    /// repeated one.
    /// </summary>
    [Fact]
    public void AnIdTwiceInTheUserDictionaryStillLetsUsersLogIn()
    {
        string site = Path.Combine(Path.GetTempPath(), "ncmonitor-users-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(site, "App_Data"));
        File.WriteAllText(Path.Combine(site, "App_Data", "UserDictionary.txt"), "admin,admin123\r\nop,pw1\r\nop,pw1\r\n", Encoding.GetEncoding("shift-jis"));
        var domain = AppDomain.CurrentDomain;
        domain.SetData(".appPath", site + "/");
        domain.SetData(".appVPath", "/");
        domain.SetData(".hostingVirtualPath", "/");
        domain.SetData(".hostingInstallDir", Path.GetDirectoryName(typeof(HttpRuntime).Assembly.Location));
        domain.SetData(".appDomain", "*");
        HttpContext.Current = new HttpContext(new SimpleWorkerRequest("", "", TextWriter.Null));
        try
        {
            var service = new UserAuthenticationService();
            Assert.Equal(1, service.CheckUserInfo(new LoginInfo { ID = "admin", PassWord = "admin123" }));
            Assert.Equal(1, service.CheckCookieUser(FormsAuthentication.Encrypt(new FormsAuthenticationTicket("op", true, 10))));
        }
        finally
        {
            HttpContext.Current = null;
            Directory.Delete(site, true);
        }
    }

    [Fact]
    public void AFailedMachineQueryIsNotShownAsAPluralReportWithoutMachines()
    {
        // The tests' own configuration names no database, so the settings query fails.
        var day = new DateTimeOffset(2024, 6, 3, 0, 0, 0, TimeSpan.FromHours(9));
        // ThrowsAny also accepts subclasses of InvalidOperationException; both services must let
        // the failed query surface instead of returning a report without machines, here for a
        // one-day window, an 8-hour span and no group names.
        Assert.ThrowsAny<InvalidOperationException>(() => new PluralMachiningRecordService().GetMachiningRecordList(day, day.AddDays(1), TimeSpan.FromHours(8), null, null));
        Assert.ThrowsAny<InvalidOperationException>(() => new PluralNCStatusRecordService().GetNCStatusRecordList(day, day.AddDays(1), null, null));
    }
}
