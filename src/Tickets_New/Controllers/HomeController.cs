using System.Data;
using System.Linq;
using System.Web.Mvc;
using Tickets_New.Models;

namespace Tickets_New.Controllers
{
    public class HomeController : Controller
    {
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
    }
}
