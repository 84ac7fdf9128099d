/*
 * Handles the signed-in ticket screens: the new-ticket form data, file uploads, saving tickets,
 * the paged dashboard and the per-user page size. Every action first passes OnActionExecuting,
 * which sends requests without a session user name to the login page. Data comes from TicketsData
 * as a fresh DataSet on each read. Actions that change data hold TicketsData.Lock across their
 * read, change and write, so concurrent saves cannot overwrite each other. Uploads are stored
 * first, and their returned ids are later passed back to SaveTicket in attached_files.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using Tickets_New.Models;

namespace Tickets_New.Controllers
{
    public class TicketsController : Controller
    {
        /// <summary>
        /// Runs before every action in this controller, POSTs included. Setting Result stops the
        /// action from running and sends the redirect instead.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (Session["UserName"] == null)
                filterContext.Result = RedirectToAction("Login", "Home");
        }

        public ActionResult New()
        {
            return View();
        }

        /// <summary>
        /// Returns four arrays in a fixed order: users, priorities, brands and statuses. The
        /// positions tell them apart. AllowGet is needed because MVC refuses JSON responses to GET
        /// requests by default.
        /// </summary>
        public JsonResult ticketdata()
        {
            var data = TicketsData.Read();
            return Json(new object[]
            {
                data.Tables["users"].Rows.Cast<DataRow>().Select(r => new { user_id = r["user_id"], user_name = r["user_name"], group = r["group"] }),
                data.Tables["priorities"].Rows.Cast<DataRow>().Select(r => new { priority_id = r["priority_id"], priority_name = r["priority_name"] }),
                data.Tables["brands"].Rows.Cast<DataRow>().Select(r => new { brand_id = r["brand_id"], brand_name = r["brand_name"] }),
                data.Tables["statuses"].Rows.Cast<DataRow>().Select(r => new { status_id = r["status_id"], status_name = r["status_name"] }),
            }, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public JsonResult Upload()
        {
            // Each file is stored under a new 32-hex-digit GUID name, so two uploads with the same
            // client name cannot collide. The GUID is returned with the original name for the
            // later SaveTicket call. With no files, the result is an empty array.
            var folder = Server.MapPath("~/App_Data/Uploads");
            Directory.CreateDirectory(folder);
            var uploaded = new List<object>();
            for (var i = 0; i < Request.Files.Count; i++)
            {
                var id = Guid.NewGuid().ToString("N");
                Request.Files[i].SaveAs(Path.Combine(folder, id));
                // GetFileName strips any directory part that the browser sent along with the name.
                uploaded.Add(new { filename = Path.GetFileName(Request.Files[i].FileName), fileuniqueid = id });
            }
            return Json(uploaded);
        }

        [HttpPost]
        public JsonResult SaveTicket(string subject, string comment, string assignee, string laststatus, string attached_files, string brand, string ccs, string priority)
        {
            try
            {
                // The lock covers the whole read, change and write. Without it, two saves could
                // compute the same id or one save's write could drop the other's. Monitor is
                // reentrant, so Read and Write can take the same lock again inside.
                lock (TicketsData.Lock)
                {
                    var data = TicketsData.Read();
                    var tickets = data.Tables["tickets"];
                    // Takes the highest existing id plus one, or 1 for an empty table. With ids 3
                    // and 7, the new ticket gets 8.
                    var id = tickets.Rows.Cast<DataRow>().Select(r => (int)r["ticket_id"]).DefaultIfEmpty(0).Max() + 1;
                    // The values go in by position, so they must follow the tickets table's column
                    // order. A missing or non-numeric id string makes int.Parse throw before
                    // anything is written, and the catch below returns its message.
                    tickets.Rows.Add(id, subject, comment, int.Parse(assignee), int.Parse(priority), int.Parse(brand), int.Parse(laststatus), ccs, Session["UserId"], DateTime.Now);
                    // attached_files is a JSON array of objects with filename and fileuniqueid
                    // keys. Entries whose filename is "0" are skipped.
                    foreach (var file in new JavaScriptSerializer().Deserialize<List<Dictionary<string, string>>>(attached_files))
                    {
                        if (file["filename"] != "0")
                            data.Tables["attachments"].Rows.Add(id, file["filename"], file["fileuniqueid"]);
                    }
                    TicketsData.Write(data);
                }
                return Json(new { result = "Redirect", url = Url.Action("Dashboard", "Tickets") });
            }
            catch (Exception ex)
            {
                return Json(new { ErrorMessage = ex.Message });
            }
        }

        /// <summary>
        /// Resolves each ticket's lookup ids to display names and returns one page of tickets,
        /// newest first.
        /// </summary>
        public ActionResult Dashboard(int page = 1)
        {
            var data = TicketsData.Read();
            // Finds the row whose first column equals id and returns its second column, or null
            // when none matches. Equals compares boxed values, so the id and the column must have
            // the same type.
            Func<string, object, object> name = (table, id) => data.Tables[table].Rows.Cast<DataRow>().Where(r => r[0].Equals(id)).Select(r => r[1]).FirstOrDefault();
            var pageSize = PageSize(data);
            // Page 3 with size 10 skips 20 rows and takes 10. A page of 0 or below skips nothing
            // and shows the first page.
            var tickets = data.Tables["tickets"].Rows.Cast<DataRow>().OrderByDescending(r => (int)r["ticket_id"]).Skip((page - 1) * pageSize).Take(pageSize).Select(r => new
            {
                id = r["ticket_id"],
                subject = r["subject"],
                assignee = name("users", r["assignee"]),
                priority = name("priorities", r["priority"]),
                brand = name("brands", r["brand"]),
                status = name("statuses", r["status"]),
                ccs = r["ccs"],
                attachments = string.Join(", ", data.Tables["attachments"].Rows.Cast<DataRow>().Where(a => a["ticket_id"].Equals(r["ticket_id"])).Select(a => a["filename"])),
            }).ToList();
            ViewBag.Page = page;
            // With 25 tickets and size 10, page 2 has a next page (25 > 20) and page 3 does not
            // (25 > 30 is false).
            ViewBag.HasNext = data.Tables["tickets"].Rows.Count > page * pageSize;
            return View(tickets);
        }

        public ActionResult UserSettings()
        {
            ViewBag.PageSize = PageSize(TicketsData.Read());
            return View();
        }

        [HttpPost]
        public ActionResult UserSettings(int page_size)
        {
            lock (TicketsData.Lock)
            {
                var data = TicketsData.Read();
                // User throws InvalidOperationException when the session user id has no row.
                TicketsData.User(data, Session["UserId"])["page_size"] = page_size;
                TicketsData.Write(data);
            }
            return RedirectToAction("Dashboard");
        }

        private int PageSize(DataSet data)
        {
            // The "as int?" gives null for DBNull or any non-int value, so such users get 10 rows
            // per page.
            return TicketsData.User(data, Session["UserId"])["page_size"] as int? ?? 10;
        }
    }
}
