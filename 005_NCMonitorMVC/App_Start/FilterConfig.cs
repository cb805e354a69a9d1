/*
 * The filters every MVC action runs: the login check and the interface culture.
 */
using System.Web.Mvc;
using NCMonitorMVC.Filters;

namespace NCMonitorMVC
{
    public class FilterConfig
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new UserAuthenticationAttribute());
            filters.Add(new CultureAttribute());
        }
    }
}
