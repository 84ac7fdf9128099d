using System.Data;
using System.Linq;
using System.Web.Mvc;
using Tickets_New.Models;

namespace Tickets_New.Controllers
{
    public class HomeController : Controller
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (filterContext.ActionDescriptor.ActionName == "ChangePassword" && Session["UserName"] == null)
                filterContext.Result = RedirectToAction("Login");
        }

        public ActionResult Login()
        {
            Session.Abandon();
            return View();
        }

        [HttpPost]
        public ActionResult Login(string UserName, string Password)
        {
            var user = TicketsData.Read().Tables["users"].Rows.Cast<DataRow>()
                .FirstOrDefault(r => (string)r["user_name"] == UserName && (string)r["password"] == Password);
            if (user == null)
            {
                ViewBag.Message = "Wrong user name or password.";
                return View();
            }
            Session["UserId"] = user["user_id"];
            Session["UserName"] = user["user_name"];
            Session["Role"] = user["role"];
            Session["Brand_id"] = user["brand_id"];
            return RedirectToAction("Dashboard", "Tickets");
        }

        public ActionResult ChangePassword()
        {
            return View();
        }

        [HttpPost]
        public ActionResult ChangePassword(string CurrentPassword, string NewPassword, string ConfirmPassword)
        {
            lock (TicketsData.Lock)
            {
                var data = TicketsData.Read();
                var user = TicketsData.User(data, Session["UserId"]);
                if ((string)user["password"] != CurrentPassword)
                    ViewBag.Message = "The current password is wrong.";
                else if (string.IsNullOrEmpty(NewPassword))
                    ViewBag.Message = "Enter a new password.";
                else if (NewPassword != ConfirmPassword)
                    ViewBag.Message = "The new passwords differ.";
                else
                {
                    user["password"] = NewPassword;
                    TicketsData.Write(data);
                    ViewBag.Message = "Your password is changed.";
                }
            }
            return View();
        }
    }
}
