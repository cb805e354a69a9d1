/*
 * Global login check: while App_Data/UserDictionary.txt defines users, a request whose "lgusr"
 * cookie (written by UserAuthenticationController.Login) does not hold a valid login ticket of a
 * user in it goes to the login page. The login and language pages themselves stay open.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using NCMonitorMVC.Controllers;
using NCMonitorMVC.Services;

namespace NCMonitorMVC.Filters
{
    public class UserAuthenticationAttribute : FilterAttribute, IAuthorizationFilter
    {
        public void OnAuthorization(AuthorizationContext filterContext)
        {
            if (filterContext.IsChildAction || filterContext.Controller is UserAuthenticationController
                || filterContext.Controller is LanguageController)
            {
                return;
            }
            UserAuthenticationService service = new UserAuthenticationService();
            if (service.IsUserCheck() != 1)
            {
                return;
            }
            HttpCookie cookie = filterContext.HttpContext.Request.Cookies["lgusr"];
            if (service.CheckCookieUser(cookie?.Value) == 1)
            {
                return;
            }
            filterContext.Result = new RedirectToRouteResult(
                new RouteValueDictionary { { "controller", "UserAuthentication" }, { "action", "Login" } });
        }
    }
}
