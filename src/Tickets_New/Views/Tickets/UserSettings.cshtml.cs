/*
 * Renders the page-size form. It posts page_size to the UserSettings action, which stores the
 * value on the user's row and redirects to the dashboard.
 */
using System.Web.Mvc;
using System.Web.Mvc.Html;

namespace ASP
{
    [System.Web.WebPages.PageVirtualPath("~/Views/Tickets/UserSettings.cshtml")]
    public class _Page_Views_Tickets_UserSettings_cshtml : WebViewPage<object>
    {
        public override void Execute()
        {
            ViewBag.Title = "Pagination";
            Layout = "~/Views/Shared/_Layout.cshtml";
            WriteLiteral(@"
<div class=""mx-auto mt-5"" style=""max-width:360px"">
    <h3 class=""mb-3"">Pagination</h3>
");
            using (Html.BeginForm("UserSettings", "Tickets", FormMethod.Post))
            {
                WriteLiteral(@"        <label>Tickets a page</label>
        ");
                // Offers the sizes 5, 10, 20 and 50 with the current size selected. The cast to
                // object keeps the call statically bound, because a dynamic argument would make
                // the extension method call unresolvable. A stored size outside the list selects
                // no option.
                Write(Html.DropDownList("page_size", new SelectList(new[] { 5, 10, 20, 50 }, (object)ViewBag.PageSize), new { @class = "form-control mb-2" }));
                WriteLiteral(@"
        <button type=""submit"" class=""btn btn-primary btn-block mt-2"">Save</button>
");
            }
            WriteLiteral(@"    <a href=""");
            Write(Url.Action("Dashboard", "Tickets"));
            WriteLiteral(@""">Dashboard</a>
</div>
");
        }
    }
}
