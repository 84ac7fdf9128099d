/*
 * Renders the change-password form inside the shared layout. It posts CurrentPassword, NewPassword
 * and ConfirmPassword to Home/ChangePassword. ViewBag.Message shows any error text, and nothing is
 * shown when it is unset. A link leads back to the dashboard.
 */
using System.Web.Mvc;
using System.Web.Mvc.Html;

namespace ASP
{
    [System.Web.WebPages.PageVirtualPath("~/Views/Home/ChangePassword.cshtml")]
    public class _Page_Views_Home_ChangePassword_cshtml : WebViewPage<object>
    {
        public override void Execute()
        {
            ViewBag.Title = "Change Password";
            Layout = "~/Views/Shared/_Layout.cshtml";
            WriteLiteral(@"
<div class=""mx-auto mt-5"" style=""max-width:360px"">
    <h3 class=""mb-3"">Change Password</h3>
");
            // BeginForm writes the opening form tag and its Dispose at the end of the using block
            // writes the closing tag, so the fields must be written inside it.
            using (Html.BeginForm("ChangePassword", "Home", FormMethod.Post))
            {
                WriteLiteral(@"        <label>Current password</label>
        ");
                Write(Html.Password("CurrentPassword", null, new { @class = "form-control mb-2" }));
                WriteLiteral(@"
        <label>New password</label>
        ");
                Write(Html.Password("NewPassword", null, new { @class = "form-control mb-2" }));
                WriteLiteral(@"
        <label>New password again</label>
        ");
                Write(Html.Password("ConfirmPassword", null, new { @class = "form-control mb-2" }));
                WriteLiteral(@"
        <span class=""text-danger"">");
                // Write HTML-encodes the message, and a null message writes nothing.
                Write(ViewBag.Message);
                WriteLiteral(@"</span>
        <button type=""submit"" class=""btn btn-primary btn-block mt-2"">Change</button>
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
