/*
 * The Web API route of ReportApiController: api/{controller}/{action}/{id}, by action name,
 * because the controller has several GET actions with the same parameters.
 */
using System.Web.Http;

namespace NCMonitorMVC
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{action}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );
        }
    }
}
