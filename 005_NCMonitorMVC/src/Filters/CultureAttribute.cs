/*
 * Global filter of the interface language: LanguageController saves the chosen culture ("ja",
 * "en") in a cookie, and on every request this filter sets it as the thread's culture, so the
 * SharedString resources and the date formats follow it. Without the cookie the default culture
 * stays.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Web;
using System.Web.Mvc;

namespace NCMonitorMVC.Filters
{
    public class CultureAttribute : ActionFilterAttribute
    {
        public const string CookieName = "Culture";

        /// <summary>
        /// 言語の保存（Cookie、有効日数）
        /// </summary>
        public static void SavePreferredCulture(HttpResponseBase response, string language, int expireDays)
        {
            HttpCookie cookie = new HttpCookie(CookieName, language);
            cookie.Expires = DateTime.Now.AddDays(expireDays);
            response.Cookies.Add(cookie);
        }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            HttpCookie cookie = filterContext.HttpContext.Request.Cookies[CookieName];
            if (cookie == null || string.IsNullOrEmpty(cookie.Value))
            {
                return;
            }
            CultureInfo culture;
            try
            {
                culture = CultureInfo.CreateSpecificCulture(cookie.Value);
            }
            catch (CultureNotFoundException)
            {
                return;
            }
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }
    }
}
