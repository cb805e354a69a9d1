using System.Web.Mvc;
using NCMonitorMVC.Filters;

namespace NCMonitorMVC.Controllers
{
    /// <summary>
    /// 言語コントローラー
    /// </summary>
    public class LanguageController: Controller
    {
        #region メソッド

        /// <summary>
        /// 言語の設定
        /// </summary>
        /// <param name="lang">言語名</param>
        public void Set( string lang)
        {
            // 言語の設定
            CultureAttribute.SavePreferredCulture(HttpContext.Response, lang, 1);

            // 実施したページにリダイレクト
            HttpContext.Response.Redirect(
                HttpContext.Request.UrlReferrer != null ?
                HttpContext.Request.UrlReferrer.AbsolutePath +
                HttpContext.Request.UrlReferrer.Query :
                Url.Content("~/")
                );
        }

        #endregion
    }
}
