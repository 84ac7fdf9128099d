/*
 * Wraps every view in the HTML shell. The child page runs before this layout, so the ViewBag.Title
 * it sets is already available for the title tag. The optional LeftSection, Footer and scripts
 * sections come from the child page. RenderBody inserts the child's own output.
 */
using System.Web.Mvc;

namespace ASP
{
    [System.Web.WebPages.PageVirtualPath("~/Views/Shared/_Layout.cshtml")]
    public class _Page_Views_Shared__Layout_cshtml : WebViewPage<object>
    {
        public override void Execute()
        {
            WriteLiteral(@"<!DOCTYPE html>
<html>
<head>
    <meta charset=""utf-8"" />
    <link rel=""icon"" href=""data:,"">
    <meta name=""viewport"" content=""width=device-width, initial-scale=1.0"">
    <title>");
            Write(ViewBag.Title);
            WriteLiteral(@" - Tickets</title>
    <link href=""");
            // Href resolves the leading ~ to the application root, so asset links work under any
            // virtual directory.
            Write(Href("~/assets/css/bootstrap.min.css"));
            WriteLiteral(@""" rel=""stylesheet"" />
    <link href=""");
            Write(Href("~/assets/css/font-awesome.min.css"));
            WriteLiteral(@""" rel=""stylesheet"" />
    <style>
        .left_section { position: fixed; top: 0; bottom: 0; left: 0; width: 260px; padding: 15px; background: #f4f6f9; overflow: auto; }
        .left_section + .main_section { margin-left: 260px; }
        .main_section { padding: 15px; }
        .main_logo img { width: 160px; height: 40px; }
        .top_nav ul { list-style: none; display: flex; margin: 0; }
        .top_nav img, .sidemenu img { width: 24px; height: 24px; }
        .attachment img { width: 24px; height: 24px; cursor: pointer; }
        .attachment_wrapper img { width: 16px; height: 16px; margin-right: 4px; }
        .bootstrap-tagsinput .tag { background: #0673D9; padding: 0 4px; border-radius: .25rem; }
        @media (min-width: 992px) { .hidden_lg { display: none; } }
        .ticket_sbtn { display: inline-block; padding: 6px 12px; background: #0673D9; color: #fff; }
        .dvloader { position: fixed; top: 0; left: 0; right: 0; bottom: 0; background: rgba(255,255,255,.6); }
        .dvloader .center { position: absolute; top: 50%; left: 50%; }
    </style>
</head>
<body>
");
            // RenderSection with one argument throws when the section is missing, so the section
            // is checked here and its wrapping div is written only when the section exists.
            if (IsSectionDefined("LeftSection"))
            {
                WriteLiteral(@"    <div class=""left_section"">");
                Write(RenderSection("LeftSection"));
                WriteLiteral(@"</div>
");
            }
            WriteLiteral(@"    <div class=""main_section"">
");
            Write(RenderBody());
            WriteLiteral(@"
        <div class=""comment_footer"">");
            Write(RenderSection("Footer", false));
            WriteLiteral(@"</div>
    </div>
    <script src=""");
            Write(Href("~/assets/js/jquery.min.js"));
            WriteLiteral(@"""></script>
    <script src=""");
            Write(Href("~/assets/js/bootstrap.bundle.min.js"));
            WriteLiteral(@"""></script>
");
            // Page scripts come after jQuery and Bootstrap so that they can use both.
            Write(RenderSection("scripts", false));
            WriteLiteral(@"
</body>
</html>
");
        }
    }
}
