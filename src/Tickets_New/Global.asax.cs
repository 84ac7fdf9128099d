/*
 * Sets up the application at start: it makes the compiled-view engine the only view engine and
 * maps the default route, whose empty URL goes to Home/Login.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Tickets_New
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            // Clearing the built-in engines means that views exist only as compiled classes.
            ViewEngines.Engines.Clear();
            ViewEngines.Engines.Add(new CompiledViewEngine());
            RouteTable.Routes.MapRoute(
                name: "Default",
                url: "{controller}/{action}/{id}",
                defaults: new { controller = "Home", action = "Login", id = UrlParameter.Optional });
        }
    }
}
