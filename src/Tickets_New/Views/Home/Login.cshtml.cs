/*
 * Renders the sign-in form inside the shared layout and posts UserName and Password to Home/Login.
 * ViewBag.Message carries any error text.
 */
using System.Web.Mvc;
using System.Web.Mvc.Html;

namespace ASP
{
    [System.Web.WebPages.PageVirtualPath("~/Views/Home/Login.cshtml")]
    public class _Page_Views_Home_Login_cshtml : WebViewPage<object>
    {
        public override void Execute()
        {
            ViewBag.Title = "Sign in";
            Layout = "~/Views/Shared/_Layout.cshtml";
            WriteLiteral(@"
<div class=""mx-auto mt-5"" style=""max-width:360px"">
    <h3 class=""mb-3"">Sign in</h3>
");
            using (Html.BeginForm("Login", "Home", FormMethod.Post))
            {
                WriteLiteral(@"        <label>User name</label>
        ");
                // With a null value, TextBox fills in the posted or ViewData value, so the name
                // can reappear after a failed attempt. Password does not refill.
                Write(Html.TextBox("UserName", null, new { @class = "form-control mb-2" }));
                WriteLiteral(@"
        <label>Password</label>
        ");
                Write(Html.Password("Password", null, new { @class = "form-control mb-2" }));
                WriteLiteral(@"
        <span class=""text-danger"">");
                Write(ViewBag.Message);
                WriteLiteral(@"</span>
        <button type=""submit"" class=""btn btn-primary btn-block mt-2"">Sign in</button>
");
            }
            WriteLiteral(@"</div>
");
        }
    }
}
