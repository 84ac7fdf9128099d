/*
 * Signs users in and out and lets them change their password, checking everything against the
 * "users" table that TicketsData reads. A GET of Login abandons the session, which also serves as
 * sign-out. A POST of Login looks for a row whose name matches and whose stored salted hash
 * matches the given password. On a match it copies that row's fields into the session and
 * redirects to the Tickets dashboard. ChangePassword needs that session: OnActionExecuting sends
 * anyone without it back to Login, and the POST reads, checks and writes the data while holding
 * TicketsData.Lock.
 */
using System;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Web.Mvc;
using Tickets_New.Models;

namespace Tickets_New.Controllers
{
    public class HomeController : Controller
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // The check is by action name, so it covers both the GET and POST ChangePassword;
            // every other action passes through unchecked.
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
            // A row counts only if both name and password match, so a known name with a wrong
            // password falls through to null just like an unknown name.
            var user = TicketsData.Read().Tables["users"].Rows.Cast<DataRow>()
                .FirstOrDefault(r => (string)r["user_name"] == UserName && Matches((string)r["password"], Password));
            if (user == null)
            {
                ViewBag.Message = "Wrong user name or password.";
                return View();
            }
            Session["UserId"] = user["user_id"];
            // UserName is the key OnActionExecuting tests to decide whether ChangePassword is
            // allowed.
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
                // The row is found by the UserId stored at login, inside the lock, so the read,
                // check and write happen as one step against other requests holding the same lock.
                var user = TicketsData.User(data, Session["UserId"]);
                if (!Matches((string)user["password"], CurrentPassword))
                    ViewBag.Message = "The current password is wrong.";
                else if (string.IsNullOrEmpty(NewPassword))
                    ViewBag.Message = "Enter a new password.";
                else if (NewPassword != ConfirmPassword)
                    ViewBag.Message = "The new passwords differ.";
                else
                {
                    // Each change gets a fresh 16-byte salt from a new Guid, so even setting the
                    // same password again stores a different string.
                    user["password"] = Hash(NewPassword, Guid.NewGuid().ToByteArray());
                    TicketsData.Write(data);
                    ViewBag.Message = "Your password is changed.";
                }
            }
            return View();
        }

        // A password is kept as "salt:hash", the hash being PBKDF2 of the password with that salt.
        private static bool Matches(string stored, string password)
        {
            // The salt is taken back from the part before ':' and the full "salt:hash" string is
            // rebuilt and compared. A null password is hashed as "", so an empty password is
            // refused like any wrong one.
            return Hash(password ?? "", Convert.FromBase64String(stored.Split(':')[0])) == stored;
        }

        private static string Hash(string password, byte[] salt)
        {
            // With 10000 iterations and 32 derived bytes, the stored value is 24 base64 characters
            // of salt, a colon, then 44 characters of hash.
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, salt, 10000))
                return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(pbkdf2.GetBytes(32));
        }
    }
}
