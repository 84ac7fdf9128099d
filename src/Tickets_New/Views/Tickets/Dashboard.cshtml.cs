/*
 * Lists one page of tickets in a table, with links to create a ticket and to move between pages.
 * The model is the controller's list of anonymous objects, read through dynamic. Write
 * HTML-encodes each value, and a null name writes as empty. ViewBag.Page and ViewBag.HasNext
 * decide which paging links appear.
 */
using System.Collections.Generic;
using System.Web.Mvc;

namespace ASP
{
    [System.Web.WebPages.PageVirtualPath("~/Views/Tickets/Dashboard.cshtml")]
    public class _Page_Views_Tickets_Dashboard_cshtml : WebViewPage<IEnumerable<dynamic>>
    {
        public override void Execute()
        {
            ViewBag.Title = "Dashboard";
            Layout = "~/Views/Shared/_Layout.cshtml";
            WriteLiteral(@"
<div class=""d-flex align-items-center justify-content-between bb1 pb-2"">
    <h3 class=""mb-0"">Tickets</h3>
    <a class=""btn btn-primary"" href=""");
            Write(Url.Action("New", "Tickets"));
            WriteLiteral(@""">New ticket</a>
</div>
<table class=""table table-sm mt-2"">
    <thead>
        <tr><th>#</th><th>Subject</th><th>Assignee</th><th>Priority</th><th>Brand</th><th>Status</th><th>CCs</th><th>Attachments</th></tr>
    </thead>
    <tbody>
");
            // Each ticket is an anonymous object. Dynamic member access works because the
            // anonymous type and this page are in the same assembly.
            foreach (var ticket in Model)
            {
                WriteLiteral("        <tr><td>");
                Write(ticket.id);
                WriteLiteral("</td><td>");
                Write(ticket.subject);
                WriteLiteral("</td><td>");
                Write(ticket.assignee);
                WriteLiteral("</td><td>");
                Write(ticket.priority);
                WriteLiteral("</td><td>");
                Write(ticket.brand);
                WriteLiteral("</td><td>");
                Write(ticket.status);
                WriteLiteral("</td><td>");
                Write(ticket.ccs);
                WriteLiteral("</td><td>");
                Write(ticket.attachments);
                WriteLiteral("</td></tr>\r\n");
            }
            WriteLiteral(@"    </tbody>
</table>
<div>
");
            // The Previous link appears only from page 2 on, and the Next link appears only when
            // the controller found more tickets after this page.
            if (ViewBag.Page > 1)
            {
                WriteLiteral(@"    <a href=""");
                Write(Url.Action("Dashboard", "Tickets", new { page = ViewBag.Page - 1 }));
                WriteLiteral(@""">&laquo; Previous</a>
");
            }
            if (ViewBag.HasNext)
            {
                WriteLiteral(@"    <a href=""");
                Write(Url.Action("Dashboard", "Tickets", new { page = ViewBag.Page + 1 }));
                WriteLiteral(@""">Next &raquo;</a>
");
            }
            WriteLiteral(@"</div>
");
        }
    }
}
