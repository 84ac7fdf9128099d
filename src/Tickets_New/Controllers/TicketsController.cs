using System.Web.Mvc;

namespace Tickets_New.Controllers
{
    public class TicketsController : Controller
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (Session["UserName"] == null)
                filterContext.Result = RedirectToAction("Login", "Home");
        }

        public ActionResult New()
        {
            return View();
        }
    }
}
