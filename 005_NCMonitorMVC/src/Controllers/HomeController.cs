/*
 * Serves the site's top, about and contact pages. Each action returns its default view with no
 * model, and About and Contact also pass one fixed message string through ViewBag.
 */
using System.Web.Mvc;

namespace NCMonitorMVC.Controllers
{
    /// <summary>
    /// TOPページ
    /// </summary>
    public class HomeController : Controller
    {
        #region メソッド

        /// <summary>
        /// TOPページ表示
        /// </summary>
        /// <returns>ビュー</returns>
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// 概要ページ表示
        /// </summary>
        /// <returns>ビュー</returns>
        public ActionResult About()
        {
            // The message is a fixed literal, so it stays the same whatever interface language is
            // selected.
            ViewBag.Message = "Your application description page.";

            return View();
        }

        /// <summary>
        /// 連絡ページ表示
        /// </summary>
        /// <returns>ビュー</returns>
        public ActionResult Contact()
        {
            ViewBag.Message = "Your contact page.";

            return View();
        }

        #endregion
    }
}
