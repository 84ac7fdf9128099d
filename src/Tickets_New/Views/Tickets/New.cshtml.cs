/*
 * Builds the form for opening a new ticket and carries the browser script that makes it work. The
 * server side writes markup, application-resolved URLs and a few session values; loading lookup
 * data, uploading files and saving all happen in the embedded script. On page ready, bindmaster
 * loads four lists from the ticketdata action to fill the assignee, priority and brand dropdowns
 * and to build one submit button per status. Each file picked is posted at once to Upload and
 * recorded in the shared addfileList with the id the server returns, while the uploading counter
 * tracks requests in flight. A submit button runs addticket, which validates the fields, refuses
 * to continue while uploads are pending, and hands off to savedata to post the ticket as JSON to
 * SaveTicket.
 */
using System.Linq;
using System.Web.Mvc;
using System.Web.Mvc.Html;

namespace ASP
{
    /// <summary>
    /// Binds this page class to the view path ~/Views/Tickets/New.cshtml, which is how the view
    /// engine finds it when a controller asks for that view.
    /// </summary>
    [System.Web.WebPages.PageVirtualPath("~/Views/Tickets/New.cshtml")]
    public class _Page_Views_Tickets_New_cshtml : WebViewPage<object>
    {
        /// <summary>
        /// Writes the page top to bottom. The three DefineSection calls register LeftSection,
        /// Footer and scripts as named blocks for the layout instead of writing them in place, so
        /// where they appear in the output depends on where the layout renders them.
        /// </summary>
        public override void Execute()
        {
            WriteLiteral("\r\n");
            // ViewBag is shared with the layout for the same request, and the layout runs after
            // Execute returns, so the title set here is already there when the layout reads it.
            ViewBag.Title = "New";
            // This page's output becomes the body of the shared layout; each section defined below
            // shows up only where that layout renders it.
            Layout = "~/Views/Shared/_Layout.cshtml";
            // The inline style keeps inputs, selects and textareas within their container's width
            // and defines p_btn, a small outlined button class.
            WriteLiteral(@"

<style>
        input, select, textarea {
            max-width: 100%;
        }

        .p_btn {
            background-color: none;
            border: 1px solid #0673D9;
            color: #0673D9;
            padding: 4px 8px;
            font-size: 12px;
            cursor: pointer;
            display: inline-block;
            border-radius: .25rem;
            -moz-border-radius: .25rem;
            -webkit-border-radius: .25rem;
        }
</style>

<link href=""");
            // Href turns the ~ path into a URL rooted at the application, so assets still resolve
            // when the site runs under a virtual directory. This stylesheet styles the assignee
            // and brand lists that bindmaster turns into select2 widgets.
            Write(Href("~/assets/css/select2.min.css"));
            WriteLiteral(@""" rel=""stylesheet"" />
<link href=""");
            // Styles the CC box, which the tags-input plugin takes over because of its data-role
            // attribute.
            Write(Href("~/assets/css/tagsinput.css"));
            WriteLiteral(@""" rel=""stylesheet"" />



");
            // The LeftSection fields hold the ticket's assignee, priority, brand and CCs.
            // addticket checks them and savedata reads them by element id, so renaming a control
            // means changing the script as well.
            DefineSection("LeftSection", () =>
            {
                WriteLiteral(@"
    <div class=""logo_section hidden-xs"">
        <div class=""main_logo"">
            <img src=""");
                Write(Href("~/assets/img/logo.png"));
                WriteLiteral(@""" class=""img-fluid"" alt=""Paytm Brimetec Logo"">
        </div>
    </div>
    <div class=""mt-5 hidden-xs hidden_md""></div>
    <div class=""ticket_input_section "">
        <div class=""input_block"">
            ");
                // Without model metadata, Html.Label writes its expression text as the label. The
                // literal asterisk after it marks the field as required, which matches the check
                // in addticket.
                Write(Html.Label("Assignee", new { @class = "" }));
                WriteLiteral(@" *
            <div class=""ticket_select"">
                ");
                // Renders an empty select whose name and id are ddlassignee. bindmaster fills it
                // later with a '-- Select --' option valued '0', followed by users grouped under
                // optgroups. addticket treats '0' as nothing chosen.
                Write(Html.DropDownList("ddlassignee", Enumerable.Empty<SelectListItem>(), new { @class = "" }));
                // spnddlassignee stays hidden until addticket writes 'Please select assignee' into
                // it.
                WriteLiteral(@"
            </div>
            <span id=""spnddlassignee"" style=""display:none;"" class=""text-danger""></span>
        </div>

        <div class=""input_block"">
            ");
                Write(Html.Label("Priority", new { @class = "" }));
                WriteLiteral(@"
            <div class=""ticket_select"">
                ");
                // Filled by bindmaster from the second list of the ticketdata response. Unlike
                // assignee and brand, it stays a plain select. Its error span is spnpriority
                // rather than following the spn-plus-control-id pattern.
                Write(Html.DropDownList("ddlpriority", Enumerable.Empty<SelectListItem>(), new { @class = "" }));
                WriteLiteral(@"
            </div>
            <span id=""spnpriority"" style=""display:none;"" class=""text-danger""></span>
        </div>
        <div class=""input_block"">
            ");
                Write(Html.Label("Brand", new { @class = "" }));
                WriteLiteral(@"
            <div class=""ticket_select"">
                ");
                // Filled from the third ticketdata list and turned into a select2 widget. For role
                // 4, bindmaster presets it to the session brand and disables it.
                Write(Html.DropDownList("ddlbrand", Enumerable.Empty<SelectListItem>(), new { @class = "" }));
                WriteLiteral(@"
            </div>
            <span id=""spnddlbrand"" style=""display:none;"" class=""text-danger""></span>
        </div>

        <div class=""input_block"">
            ");
                Write(Html.Label("CCs", new { @class = "" }));
                WriteLiteral(@"
            <div class=""ticket_input"">
                ");
                // The underscore in data_role becomes a hyphen in the rendered attribute, giving
                // data-role="tagsinput", which the tags-input plugin picks up. The beforeItemAdd
                // handler rejects any entry that fails fnValidateEmail, and savedata sends the
                // box's value as ccs.
                Write(Html.TextBox("txtccs", "", new { @class = "", style = "width:100%", data_role = "tagsinput" }));
                // spntxtccs shows the last rejected entry, for example 'wrong email id: abc', and
                // is hidden again once a valid address is added.
                WriteLiteral(@"
            </div>
            <span id=""spntxtccs"" style=""display:none;"" class=""text-danger""></span>
        </div>

    </div>
");
            });
            // Top bar with the menu toggle, the logo, a search box that the ready handler hides on
            // this page, and the navigation icons.
            WriteLiteral(@"

<div class=""top_section d-flex align-items-center justify-content-between"">
    <div class=""pt-2 hidden_lg"">
        <div class=""d-flex align-items-center justify-content-start"">
            <a href=""#"" id=""toggle_menu"" class=""sidemenu""><img src=""");
            Write(Href("~/assets/img/side_menu.svg"));
            WriteLiteral(@""" class=""img-fluid"" alt=""""></a>
            <div class=""logo_section"">
                <div class=""main_logo"">
                    <img src=""");
            Write(Href("~/assets/img/logo.png"));
            WriteLiteral(@""" class=""img-fluid"" alt=""Paytm Brimetec Logo"">
                </div>
            </div>
        </div>
    </div>
    <div class=""top_search hidden-xs"">
        <input type=""search"" id=""txtsearch"" class=""form-control"" placeholder=""Search..."">
    </div>
    <div class=""top_nav"">
        <nav class=""navbar navbar-expand-lg navbar-light"">
            <ul class="""">
                <li class=""nav-item active"">
                    <a class=""nav-link"" href=""");
            // Url.Action builds the dashboard link from the route table, so the link follows route
            // changes instead of holding a fixed path.
            Write(Url.Action("Dashboard", "Tickets"));
            WriteLiteral(@""">
                        <img src=""");
            Write(Href("~/assets/img/home_icon.svg"));
            WriteLiteral(@""" class=""img-fluid""  alt=""Home"" data-toggle=""tooltip"" title=""Dashboard"">
                    </a>
                </li>

                <li class=""nav-item dropdown"">
                    <a class=""nav-link"" href=""#"" id=""navbarDropdownMenuLink"" role=""button"" data-toggle=""dropdown"" aria-haspopup=""true"" aria-expanded=""false"">
                        <img src=""");
            Write(Href("~/assets/img/profile_icon.svg"));
            // The profile dropdown shows the user's name when one is known, followed by links to
            // pagination settings, password change and logout.
            WriteLiteral(@""" class=""img-fluid"" alt=""Profile"" data-toggle=""tooltip"" title=""User Actions"">
                    </a>
                    <div class=""dropdown-menu dropdown-menu-right pb-0"" aria-labelledby=""navbarDropdownMenuLink"">
");
            // The name line is written only when the session holds a UserName; otherwise the menu
            // starts with the divider.
            if (Session["UserName"] != null)
            {
                WriteLiteral(@"                            <div style=""text-align:center;text-transform:capitalize;"">");
                // The name is lower-cased here, and the div's capitalize style upper-cases the
                // first letter of each word, so 'ADMIN USER' becomes 'admin user' and displays as
                // 'Admin User'. Write HTML-encodes the string.
                Write(Session["UserName"].ToString().ToLower());
                WriteLiteral(" </div>\r\n");
            }
            WriteLiteral(@"                        <div class=""dropdown-divider mb-0""></div>
                        <a class=""dropdown-item"" href=""");
            // Setting area to empty keeps the link out of whatever area the current request is in,
            // and the null protocol yields a relative URL. The item labelled Pagination leads to
            // UserSettings.
            Write(Url.Action("UserSettings", "Tickets", new { area = "" }, null));
            WriteLiteral(@""">Pagination</a>
                        <a class=""dropdown-item"" href=""");
            Write(Url.Action("ChangePassword", "Home", new { area = "" }, null));
            WriteLiteral(@""">Change Password</a>
                        <a class=""dropdown-item"" href=""");
            // Logout is a plain link to the Home controller's Login action.
            Write(Url.Action("Login", "Home", new { area = "" }, null));
            WriteLiteral(@""">Logout</a>
                    </div>
                </li>
            </ul>
        </nav>
    </div>
</div>
<div class=""mt-1"">
    <h3 class=""ticket_name mb-2 bb1 pb-2"">Add new ticket</h3>

    <div class=""main_block_ta"">
        <label>Subject<sup>*</sup></label>
        <div class=""ticket_input"">
            ");
            // The span that follows this input has no id. addticket finds it with .next('span'),
            // so no other element may be placed between the two.
            Write(Html.TextBox("txtSubject", "", new { @class = "form-control", style = "width:100%" }));
            WriteLiteral(@"
            <span style=""display:none;"" class=""text-danger""></span>
        </div>
        <label>Description<sup>*</sup></label>
        <div class=""comment_area"">
            ");
            // CKEditor replaces this textarea once the scripts run. The description is therefore
            // read with CKEDITOR.instances.txtDescription.getData() rather than from the textarea,
            // and the editor's height comes from the resize script.
            Write(Html.TextArea("txtDescription", "", new { @class = "comment_input", style = "width:100%", rows = 5 }));
            // The hidden multiple-file input gets its change handler from the script below.
            // spndescerror is shared by the description check, the 25 MB limit and the
            // pending-upload message, so whichever writes last decides its text. fileProgress and
            // divattachment are driven by the upload requests.
            WriteLiteral(@"


            <div class=""attachment_block"">
                <label class=""attachment"">
                    <input type=""file"" style=""display:none;"" multiple />
                    <span><img src=""");
            Write(Href("~/assets/img/attachment.svg"));
            // The image sits inside a label that wraps the file input, so clicking it opens the
            // file chooser. It also calls fnChooseFiles, which clicks any file input that is a
            // sibling of the clicked element.
            WriteLiteral(@""" class=""img-fluid"" alt="""" onclick='fnChooseFiles(this);' title=""Add attachment""></span>
                </label>
            </div>
        </div>
        <span id=""spndescerror"" style=""display:none;"" class=""text-danger""></span>
        <progress id=""fileProgress"" style=""display: none""></progress>
        <div id=""divattachment"" style=""display:inline-block""></div>
    </div>
</div>

");
            // The empty dropup group is cleared and filled by bindmaster with the submit buttons.
            // Until the ticketdata request succeeds, the page has nothing to submit with.
            DefineSection("Footer", () =>
            {
                WriteLiteral(@"
    <div class=""d-flex justify-content-end"">

        <div class=""btn-group dropup"">

        </div>
    </div>
");
            });
            // dvloader is the overlay with the loader image that addticket shows once validation
            // passes. savedata hides it again when the save fails or returns an error message.
            WriteLiteral(@"



<div id=""divConfirm"" style=""display: none;""></div>
<div class=""dvloader"" style=""display: none;"">
    <div class=""center"">
        <img alt="""" src=""");
            Write(Href("~/Images/loader.gif"));
            WriteLiteral(@""" />
    </div>
</div>

");
            // The scripts section holds all of the page's behaviour. In load order: the tags-input
            // plugin, the main inline script, CKFinder and CKEditor with their setup, the resize
            // script, then select2.
            DefineSection("scripts", () =>
            {
                WriteLiteral(@"

    <script src=""");
                Write(Href("~/assets/js/tagsinput.js"));
                // On ready, bindmaster starts the lookup request and the search box is hidden.
                // Setting event.cancel in beforeItemAdd tells the tags-input plugin to drop the
                // entry, so an invalid address never becomes a tag. addfileList holds one entry
                // per attached file name: the File object, its name, flag "0", filechanged ("1"
                // when it replaced a same-named entry), and the fileuniqueid the server returns.
                // uploading counts requests in flight. The change handler is bound when the script
                // is parsed, not on ready, so it only reaches file inputs already in the page.
                WriteLiteral(@"""></script>
    <script type=""text/javascript"">

        $(document).ready(function () {
            bindmaster();
            $(""#txtsearch"").hide();

            $('#txtccs').on('beforeItemAdd', function (event) {
                if (fnValidateEmail(event.item) == false) {
                    $('#spntxtccs').text('wrong email id: ' + event.item).show();
                    event.cancel = true;
                } else {
                    event.cancel = false;
                    $('#spntxtccs').hide();
                }
            });

            $('[data-toggle=""tooltip""]').tooltip({ container: 'body' });

        });


        var addfileList = [];
        var uploading = 0;
        var attachedFiles = [];

        function fnChooseFiles(ctrl) {
            $(ctrl).siblings('input[type=file]').click();
        }


        $('input[type=file]').bind(""change"", function () {

            var selectedFile = $(this).val().toLowerCase(),
                regex = new RegExp(""(.*?)\\.(pdf|txt|doc|docx|ppt|pptx|xls|xlsx|zip|rar|png|jpg|jpeg|gif|csv|xml|wmz|ai|html|htm)$"");
            if ($(this).val() != """") {
                if (!(regex.test(selectedFile))) {
                    $(this).val('');
                    alert(""File type/extension not allowed!.Please make a zip/rar then upload it."");
                    return false;
                }
                var maxFileSize = 26214400;
                var actFileSize = 0
                for (var fc = 0; fc < $(this).get(0).files.length; fc++) {
                    actFileSize += $(this).get(0).files[fc].size;
                }

                if (actFileSize > maxFileSize) {
                    $('#spndescerror').text('Maximum file size allowed 25 MB !').show();
                    return false;
                }
                else {
                    $('#spndescerror').hide();
                }

                for (var fc = 0; fc < $(this).get(0).files.length; fc++) {

                    var imgname = $(this).get(0).files[fc].name;

                    var formdata = new FormData();
                    if (addfileList.length > 0) {
                        var hasfile = false;
                        var hasfileindex;
                        for (var i = 0; i < addfileList.length; i++) {
                            if (addfileList[i][""filename""] == imgname) {
                                hasfile = true;
                                hasfileindex = i;
                            }
                        }
                        if (hasfile) {
                            addfileList.splice(hasfileindex, 1);
                            addfileList.push({ ""File"": $(this).get(0).files[fc], ""filename"": $(this).get(0).files[fc].name, ""flag"": ""0"", ""filechanged"": ""1"", ""fileuniqueid"": """" });
                            formdata.append($(this).get(0).files[fc].name, $(this).get(0).files[fc], $(this).get(0).files[fc].name);
                            $.ajax({
                                url: '");
                // Before any upload, the input's value is lower-cased and tested against the
                // allowed extensions; on failure the selection is cleared and an alert shown. The
                // combined size of all files in this pick is compared with 26214400 bytes, which
                // is 25 × 1024 × 1024; three 10 MB files total 31457280 bytes, so the whole pick
                // is refused. Each file then gets its own FormData and request. This branch
                // handles a name already in addfileList: the old entry is removed and replaced
                // with filechanged set to "1". The Upload URL is rendered into the script by the
                // server.
                Write(Url.Action("Upload", "Tickets"));
                // contentType false lets the browser write the multipart header with its boundary,
                // and processData false stops jQuery from turning the FormData into a query
                // string. beforeSend adds one to uploading, and complete takes it off after
                // success or error alike; this is what lets addticket refuse to submit mid-upload.
                // The response is expected to be an array of {filename, fileuniqueid}, and each
                // addfileList entry takes the id of the first result with the same name. The
                // attachment list is then rebuilt from all of addfileList, not just this file.
                WriteLiteral(@"',
                                type: ""POST"",
                                contentType: false, // Not to set any content header
                                processData: false, // Not to process data

                                data: formdata,
                                beforeSend: function () { $("".dvloader"").hide(); uploading++; },
                                complete: function () { uploading--; },
                                success: function (result) {
                                    $(""#fileProgress"").hide();
                                    for (var i = 0; i < addfileList.length; i++) {
                                        for (var j = 0; j < result.length; j++) {
                                            if (addfileList[i].filename === result[j].filename) {
                                                addfileList[i].fileuniqueid = result[j].fileuniqueid;
                                                break;
                                            }
                                        }
                                    }
                                    var filelisthtml = """";
                                    filelisthtml += '<div class=""attachment_wrapper"" id=""lightgallery"">';
                                    for (var f = 0; f < addfileList.length; f++) {

                                        if (addfileList[f].filename.indexOf('.') != -1) {

                                            var extension = addfileList[f].filename.split('.').pop();
                                            var fileimg = """";
                                            switch (extension) {
                                                case ""doc"":
                                                    fileimg = ""doc.png""
                                                    break;
                                                case ""docx"":
                                                    fileimg = ""doc.png""
                                                    break;
                                                case ""pdf"":
                                                    fileimg = ""pdf.png""
                                                    break;
                                                case ""txt"":
                                                    fileimg = ""txt.png""
                                                    break;
                                                case ""ppt"":
                                                    fileimg = ""ppt.png""
                                                    break;
                                                case ""pptx"":
                                                    fileimg = ""ppt.png""
                                                    break;
                                                case ""xls"":
                                                    fileimg = ""xls.png""
                                                    break;
                                                case ""xlsx"":
                                                    fileimg = ""xls.png""
                                                    break;
                                                case ""zip"":
                                                    fileimg = ""zip.png""
                                                    break;
                                                case ""rar"":
                                                    fileimg = ""zip.png""
                                                    break;
                                                case ""png"":
                                                    fileimg = ""png.png""
                                                    break;
                                                case ""jpg"":
                                                    fileimg = ""jpg.png""
                                                    break;
                                                case ""gif"":
                                                    fileimg = ""gif.png""
                                                    break;
                                                case ""csv"":
                                                    fileimg = ""csv.png""
                                                    break;
                                                default:
                                                    fileimg = ""attachment_thread.png""
                                            }
                                            filelisthtml += '<p><i class=""fa fa-close"" title=""Delete File.."" imgname=""' + fnHtmlEncode(addfileList[f].filename) + '"" onclick=""fndeletefile(this);"" style=""float:right""></i><img src=""../assets/img/attachment/' + fileimg + '"" alt=""' + fnHtmlEncode(addfileList[f].filename) + '""><span imgname=""' + fnHtmlEncode(addfileList[f].filename) + '"" >' + fnHtmlEncode(addfileList[f].filename.split(""."")[0].length > 18 ? addfileList[f].filename.split(""."")[0].substring(0, 18) + '...' : addfileList[f].filename) + '&nbsp;&nbsp;</span></p>' + ' ';
                                        }
                                    }
                                    filelisthtml += '</div>';
                                    $(""#divattachment"").html(filelisthtml);
                                },
                                xhr: function () {
                                    var fileXhr = $.ajaxSettings.xhr();
                                    if (fileXhr.upload) {
                                        $(""progress"").show();
                                        fileXhr.upload.addEventListener(""progress"", function (e) {
                                            if (e.lengthComputable) {
                                                $(""#fileProgress"").attr({
                                                    value: e.loaded,
                                                    max: e.total
                                                });
                                            }
                                        }, false);
                                    }
                                    return fileXhr;
                                }
                            });

                        }
                        else {
                            addfileList.push({ ""File"": $(this).get(0).files[fc], ""filename"": $(this).get(0).files[fc].name, ""flag"": ""0"", ""filechanged"": ""0"", ""fileuniqueid"": """" });

                            formdata.append($(this).get(0).files[fc].name, $(this).get(0).files[fc], $(this).get(0).files[fc].name);
                            $.ajax({
                                url: '");
                // This branch covers a non-empty list with no entry of the same name. The file is
                // appended with filechanged "0" and posted the same way as in the replace branch.
                Write(Url.Action("Upload", "Tickets"));
                // In the rebuilt list, the icon comes from the text after the last dot, matched
                // case-sensitively, so 'report.PDF' or an unlisted extension such as jpeg falls to
                // attachment_thread.png. Names with no dot are left out. The part before the first
                // dot is cut to 18 characters plus '...' when longer, which drops the extension:
                // 'quarterly_financial_report.v2.pdf' shows as 'quarterly_financia...' with
                // pdf.png, while 'a.txt' shows whole. The progress listener sets the fileProgress
                // value and max, so 5242880 of 10485760 bytes draws half a bar.
                WriteLiteral(@"',
                                type: ""POST"",
                                contentType: false, // Not to set any content header
                                processData: false, // Not to process data
                                data: formdata,
                                beforeSend: function () { $("".dvloader"").hide(); uploading++; },
                                complete: function () { uploading--; },
                                success: function (result) {
                                    $(""#fileProgress"").hide();
                                    for (var i = 0; i < addfileList.length; i++) {
                                        for (var j = 0; j < result.length; j++) {
                                            if (addfileList[i].filename === result[j].filename) {
                                                addfileList[i].fileuniqueid = result[j].fileuniqueid;
                                                break;
                                            }
                                        }
                                    }
                                    var filelisthtml = """";
                                    filelisthtml += '<div class=""attachment_wrapper"" id=""lightgallery"">';
                                    for (var f = 0; f < addfileList.length; f++) {

                                        if (addfileList[f].filename.indexOf('.') != -1) {

                                            var extension = addfileList[f].filename.split('.').pop();
                                            var fileimg = """";
                                            switch (extension) {
                                                case ""doc"":
                                                    fileimg = ""doc.png""
                                                    break;
                                                case ""docx"":
                                                    fileimg = ""doc.png""
                                                    break;
                                                case ""pdf"":
                                                    fileimg = ""pdf.png""
                                                    break;
                                                case ""txt"":
                                                    fileimg = ""txt.png""
                                                    break;
                                                case ""ppt"":
                                                    fileimg = ""ppt.png""
                                                    break;
                                                case ""pptx"":
                                                    fileimg = ""ppt.png""
                                                    break;
                                                case ""xls"":
                                                    fileimg = ""xls.png""
                                                    break;
                                                case ""xlsx"":
                                                    fileimg = ""xls.png""
                                                    break;
                                                case ""zip"":
                                                    fileimg = ""zip.png""
                                                    break;
                                                case ""rar"":
                                                    fileimg = ""zip.png""
                                                    break;
                                                case ""png"":
                                                    fileimg = ""png.png""
                                                    break;
                                                case ""jpg"":
                                                    fileimg = ""jpg.png""
                                                    break;
                                                case ""gif"":
                                                    fileimg = ""gif.png""
                                                    break;
                                                case ""csv"":
                                                    fileimg = ""csv.png""
                                                    break;
                                                default:
                                                    fileimg = ""attachment_thread.png""
                                            }

                                            filelisthtml += '<p><i class=""fa fa-close"" title=""Delete File.."" imgname=""' + fnHtmlEncode(addfileList[f].filename) + '"" onclick=""fndeletefile(this);"" style=""float:right""></i><img src=""../assets/img/attachment/' + fileimg + '"" alt=""' + fnHtmlEncode(addfileList[f].filename) + '""><span imgname=""' + fnHtmlEncode(addfileList[f].filename) + '"" >' + fnHtmlEncode(addfileList[f].filename.split(""."")[0].length > 18 ? addfileList[f].filename.split(""."")[0].substring(0, 18) + '...' : addfileList[f].filename) + '&nbsp;&nbsp;</span></p>' + ' ';
                                        }
                                    }


                                    filelisthtml += '</div>';
                                    $(""#divattachment"").html(filelisthtml);
                                },
                                xhr: function () {
                                    var fileXhr = $.ajaxSettings.xhr();
                                    if (fileXhr.upload) {
                                        $(""progress"").show();
                                        fileXhr.upload.addEventListener(""progress"", function (e) {
                                            if (e.lengthComputable) {
                                                $(""#fileProgress"").attr({
                                                    value: e.loaded,
                                                    max: e.total
                                                });
                                            }
                                        }, false);
                                    }
                                    return fileXhr;
                                }
                            });

                        }
                    }
                    else {

                        addfileList.push({ ""File"": $(this).get(0).files[fc], ""filename"": $(this).get(0).files[fc].name, ""flag"": ""0"", ""filechanged"": ""0"", ""fileuniqueid"": """" });
                        formdata.append($(this).get(0).files[fc].name, $(this).get(0).files[fc], $(this).get(0).files[fc].name);
                        $.ajax({
                            url: '");
                // This branch handles a file when addfileList is empty: it is appended with
                // filechanged "0" and posted like the others.
                Write(Url.Action("Upload", "Tickets"));
                // addticket checks every field before deciding, so all failing messages show
                // together. A dropdown still at '0', a blank subject, or editor content that trims
                // to empty each fail, and a non-zero uploading count overwrites the description
                // message. Once the checks pass, it shows the loader and unbinds click from the
                // pressed button, so repeated clicks do nothing while saving. Attachments with
                // flag "0" are sent as {filename, fileuniqueid}. With no attachments, a single
                // placeholder with filename "0" and an empty id is sent instead.
                WriteLiteral(@"',
                            type: ""POST"",
                            contentType: false, // Not to set any content header
                            processData: false, // Not to process data
                            data: formdata,
                            beforeSend: function () { $("".dvloader"").hide(); uploading++; },
                            complete: function () { uploading--; },
                            success: function (result) {
                                $(""#fileProgress"").hide();
                                for (var i = 0; i < addfileList.length; i++) {
                                    for (var j = 0; j < result.length; j++) {
                                        if (addfileList[i].filename === result[j].filename) {
                                            addfileList[i].fileuniqueid = result[j].fileuniqueid;
                                            break;
                                        }
                                    }
                                }
                                var filelisthtml = """";
                                filelisthtml += '<div class=""attachment_wrapper"" id=""lightgallery"">';
                                for (var f = 0; f < addfileList.length; f++) {

                                    if (addfileList[f].filename.indexOf('.') != -1) {

                                        var extension = addfileList[f].filename.split('.').pop();
                                        var fileimg = """";
                                        switch (extension) {
                                            case ""doc"":
                                                fileimg = ""doc.png""
                                                break;
                                            case ""docx"":
                                                fileimg = ""doc.png""
                                                break;
                                            case ""pdf"":
                                                fileimg = ""pdf.png""
                                                break;
                                            case ""txt"":
                                                fileimg = ""txt.png""
                                                break;
                                            case ""ppt"":
                                                fileimg = ""ppt.png""
                                                break;
                                            case ""pptx"":
                                                fileimg = ""ppt.png""
                                                break;
                                            case ""xls"":
                                                fileimg = ""xls.png""
                                                break;
                                            case ""xlsx"":
                                                fileimg = ""xls.png""
                                                break;
                                            case ""zip"":
                                                fileimg = ""zip.png""
                                                break;
                                            case ""rar"":
                                                fileimg = ""zip.png""
                                                break;
                                            case ""png"":
                                                fileimg = ""png.png""
                                                break;
                                            case ""jpg"":
                                                fileimg = ""jpg.png""
                                                break;
                                            case ""gif"":
                                                fileimg = ""gif.png""
                                                break;
                                            case ""csv"":
                                                fileimg = ""csv.png""
                                                break;
                                            default:
                                                fileimg = ""attachment_thread.png""
                                        }

                                        filelisthtml += '<p><i class=""fa fa-close"" title=""Delete File.."" imgname=""' + fnHtmlEncode(addfileList[f].filename) + '"" onclick=""fndeletefile(this);"" style=""float:right""></i><img src=""../assets/img/attachment/' + fileimg + '"" alt=""' + fnHtmlEncode(addfileList[f].filename) + '""><span imgname=""' + fnHtmlEncode(addfileList[f].filename) + '"" >' + fnHtmlEncode(addfileList[f].filename.split(""."")[0].length > 18 ? addfileList[f].filename.split(""."")[0].substring(0, 18) + '...' : addfileList[f].filename) + '&nbsp;&nbsp;</span></p>' + ' ';
                                    }
                                }
                                filelisthtml += '</div>';
                                $(""#divattachment"").html(filelisthtml);
                            },
                            xhr: function () {
                                var fileXhr = $.ajaxSettings.xhr();
                                if (fileXhr.upload) {
                                    $(""progress"").show();
                                    fileXhr.upload.addEventListener(""progress"", function (e) {
                                        if (e.lengthComputable) {
                                            $(""#fileProgress"").attr({
                                                value: e.loaded,
                                                max: e.total
                                            });
                                        }
                                    }, false);
                                }
                                return fileXhr;
                            }
                        });

                    }
                }


            }
        });




        function addticket(ctrl) {

            var isvalid = true;

            if ($(""#ddlassignee"").val().trim() == '0') {
                $('#spnddlassignee').text('Please select assignee').show();
                isvalid = false;
            } else {
                $('#spnddlassignee').hide();
            }

            if ($(""#ddlpriority"").val().trim() == '0') {
                $('#spnpriority').text('Please select priority').show();
                isvalid = false;
            } else {
                $('#spnpriority').hide();

            }

            if ($(""#ddlbrand"").val().trim() == '0') {
                $('#spnddlbrand').text('Please select brand').show();
                isvalid = false;
            } else {
                $('#spnddlbrand').hide();

            }


            if ($('#txtSubject').val().trim() == '') {
                $('#txtSubject').next('span').text('Please enter subject').show();
                isvalid = false;
            } else {
                $('#txtSubject').next('span').hide();
            }


            var myContent = CKEDITOR.instances.txtDescription.getData();
            if (myContent.trim() == '') {
                $('#spndescerror').text('Please enter description').show();
                isvalid = false;
            } else {
                $('#spndescerror').hide();
            }

            if (uploading > 0) {
                $('#spndescerror').text('Please wait until the attachments are uploaded').show();
                isvalid = false;
            }

            if (!isvalid) {
                event.preventDefault();
                return false;
            }

            $('.dvloader').show();
            $(ctrl).unbind('click');

            SuccessCount = 0;
            attachedFiles = [];

            if (addfileList.length > 0) {

                var hasfile = false;
                for (var i = 0; i < addfileList.length; i++) {

                    if (addfileList[i].flag == ""0"") {
                        hasfile = true;

                        attachedFiles.push({ ""filename"": addfileList[i].File.name, ""fileuniqueid"": addfileList[i].fileuniqueid });

                    }

                }
                if (hasfile == true) {

                    savedata(ctrl, attachedFiles);

                }

            }
            else {
                attachedFiles.push({ ""filename"": ""0"", ""fileuniqueid"": """" });
                savedata(ctrl, attachedFiles);
            }
        }

        function savedata(ctrl, objfiles) {

            var myContent = CKEDITOR.instances.txtDescription.getData();

            $.ajax(
                {
                    type: ""POST"", //HTTP POST Method
                    url: '");
                // savedata always sends ticket_id "0" from this page. laststatus is the btntype of
                // the pressed button, which is a status_id from ticketdata, and comment carries
                // the editor's HTML. attached_files is stringified on its own before the outer
                // object, so it arrives as a JSON string inside the JSON body, e.g.
                // "[{\"filename\":\"a.pdf\",\"fileuniqueid\":\"x1\"}]".
                Write(Url.Action("SaveTicket", "Tickets"));
                // A response with ErrorMessage is alerted, and the button is rebound to addticket
                // so the user can retry. A result of 'Redirect' navigates to response.url. A
                // failed request goes through fnfailed and also rebinds the button. fndeletefile
                // takes the imgname attribute, which the browser decodes back to the raw name,
                // removes the entries with that name from addfileList, and redraws the list the
                // same way the upload handlers do. It makes no server call; the file is simply
                // left out of attached_files.
                WriteLiteral(@"',
                    data: JSON.stringify({
                        ticket_id: ""0"",
                        subject: $(""#txtSubject"").val(),
                        comment: myContent,
                        assignee: $(""#ddlassignee"").val(),
                        laststatus: $(ctrl).attr('btntype'),
                        attached_files: JSON.stringify(objfiles),
                        brand: $(""#ddlbrand"").val(),
                        ccs: $('#txtccs').val(),
                        priority:$('#ddlpriority').val()
                    }),
                    dataType: ""json"",
                    contentType: ""application/json; charset=utf-8"",
                    async: true,
                    success: function (response) {
                        if (response.ErrorMessage) {
                            alert(response.ErrorMessage);
                            $('.dvloader').hide();
                            $(ctrl).click(function () { addticket(this); });
                            return;
                        } else {
                            if (response.result == 'Redirect') {
                                window.location = response.url;
                            }
                        }
                    },
                    error: function () {
                        fnfailed();
                        $('.dvloader').hide();
                        $(ctrl).click(function () { addticket(this); });
                    }

                });
        }




        function fnfailed() {
            alert(""Due to some technical reasons, we are unable to process your request !"");
        }

        function fndeletefile(ctrl) {
            var imgname = $(ctrl).attr(""imgname"");

            for (var i = 0; i < addfileList.length; i++) {
                if (addfileList[i][""filename""] == imgname) {

                    addfileList.splice(i, 1);

                }
            }

            var filelisthtml = """";
            filelisthtml += '<div class=""attachment_wrapper"" id=""lightgallery"">';

            for (var f = 0; f < addfileList.length; f++) {
                if (addfileList[f].filename.indexOf('.') != -1) {
                    var extension = addfileList[f].filename.split('.').pop();
                    var fileimg = """";
                    switch (extension) {
                        case ""doc"":
                            fileimg = ""doc.png""
                            break;
                        case ""docx"":
                            fileimg = ""doc.png""
                            break;
                        case ""pdf"":
                            fileimg = ""pdf.png""
                            break;
                        case ""txt"":
                            fileimg = ""txt.png""
                            break;
                        case ""ppt"":
                            fileimg = ""ppt.png""
                            break;
                        case ""pptx"":
                            fileimg = ""ppt.png""
                            break;
                        case ""xls"":
                            fileimg = ""xls.png""
                            break;
                        case ""xlsx"":
                            fileimg = ""xls.png""
                            break;
                        case ""zip"":
                            fileimg = ""zip.png""
                            break;
                        case ""rar"":
                            fileimg = ""zip.png""
                            break;
                        case ""png"":
                            fileimg = ""png.png""
                            break;
                        case ""jpg"":
                            fileimg = ""jpg.png""
                            break;
                        case ""gif"":
                            fileimg = ""gif.png""
                            break;
                        case ""csv"":
                            fileimg = ""csv.png""
                            break;
                        default:
                            fileimg = ""attachment_thread.png""
                    }

                    filelisthtml += '<p><i class=""fa fa-close"" title=""Delete File.."" imgname=""' + fnHtmlEncode(addfileList[f].filename) + '"" onclick=""fndeletefile(this);"" style=""float:right""></i><img src=""../assets/img/attachment/' + fileimg + '"" alt=""' + fnHtmlEncode(addfileList[f].filename) + '""><span imgname=""' + fnHtmlEncode(addfileList[f].filename) + '"" >' + fnHtmlEncode(addfileList[f].filename.split(""."")[0].length > 18 ? addfileList[f].filename.split(""."")[0].substring(0, 18) + '...' : addfileList[f].filename) + '&nbsp;&nbsp;</span></p>' + ' ';

                }
            }
            filelisthtml += '</div>';
            $(""#divattachment"").html(filelisthtml);


        }

        function bindmaster() {

            $.ajax({
                type: ""GET"",
                url:'");
                // bindmaster expects the ticketdata response to be an array of four lists: users
                // with group, user_id and user_name; priorities with priority_id and
                // priority_name; brands with brand_id and brand_name; and statuses with status_id
                // and status_name.
                Write(Url.Action("ticketdata", "Tickets"));
                // Users are bucketed into optgroups in the order their group first appears. Groups
                // Support, Ops, Support give two optgroups, Support then Ops, each with its users
                // in response order. Every list starts with '-- Select --' valued '0', the
                // sentinel addticket rejects. select2 is applied after the options are added, so
                // the widget shows the loaded entries.
                WriteLiteral(@"',
                dataType: ""json"",
                contentType: ""application/json"",
                success: function (res) {

                    $(""#ddlassignee"").empty();
                    $(""#ddlassignee"").append($(""<option></option>"").val('0').html('-- Select --'));
                    var uniqueNames = [];
                    for (i = 0; i < res[0].length; i++) {
                        if (uniqueNames.indexOf(res[0][i].group) === -1) {
                            uniqueNames.push(res[0][i].group);
                        }
                    }

                    $.each(uniqueNames, function (index, value) {

                        var group = $('<optgroup />').attr('label', value);

                        var groupval = res[0].filter(function (n, i) {
                            return n.group == value;
                        });

                        $.each(groupval, function (index) {
                            $('<option />').val(groupval[index].user_id).text(groupval[index].user_name).appendTo(group);
                        });
                        group.appendTo($(""#ddlassignee""));

                    });
                    $(""#ddlassignee"").select2();

                    $(""#ddlpriority"").empty();
                    $(""#ddlpriority"").append($(""<option></option>"").val('0').html('-- Select --'));
                    $.each(res[1], function (index, value) {

                        $(""#ddlpriority"").append($(""<option></option>"").val(value.priority_id).text(value.priority_name));
                    });


                    $(""#ddlbrand"").empty();
                    $(""#ddlbrand"").append($(""<option></option>"").val('0').html('-- Select --'));
                    $.each(res[2], function (index, value) {

                        $(""#ddlbrand"").append($(""<option></option>"").val(value.brand_id).text(value.brand_name));
                    });
                    $(""#ddlbrand"").select2();

                    if (");
                // Session values are written into the script as bare tokens, not quoted strings.
                // With a role of 4 the test reads 4 == "4", which JavaScript's loose equality
                // makes true.
                Write(Session["Role"].ToString());
                // For role 4, the brand is fixed to the session brand: the select is set, change
                // is triggered so select2 redraws, and the select is disabled. jQuery's .val()
                // still reads a disabled select, so savedata sends that brand.
                WriteLiteral(@" == ""4"") {

                        var brand_id=");
                // Brand_id is also emitted unquoted and becomes a number literal, e.g. 12. .val()
                // matches it against the option whose value renders as '12'.
                Write(Session["Brand_id"].ToString());
                WriteLiteral(@";
                        $(""#ddlbrand"").val(brand_id)
                        $('#ddlbrand').select2().trigger('change');
                        $('#ddlbrand').prop('disabled', true);
                    }

                    var buttons = """";
                    $('.dropup').html("""");

                    $.each(res[3], function (i, v) {
                        if (i == 0) {
                            buttons += ""<a href='#' class='ticket_sbtn sticket'  style='position:initial' btntype='"" + fnHtmlEncode(v.status_id) + ""'>Submit as  <span style='font-weight: bold;'>"" + fnHtmlEncode(v.status_name) + ""</span></a>"";
                            buttons += ""<a href='#' class='ticket_sbtn dropdown-toggle' data-toggle='dropdown' aria-haspopup='true' aria-expanded='false'></a>"";
                        }
                        if (i == 1) {
                            buttons += ""<ul class='dropdown-menu f_dd'>"";
                        }
                        if(i>0)
                        {
                            buttons += ""<li><a href='#' class='sticket' btntype='"" + fnHtmlEncode(v.status_id) + ""' >Submit as  <span style='font-weight: bold;'>"" + fnHtmlEncode(v.status_name) + ""</span></a></li>"";
                        }

                    });
                    if (res[3].length > 1) {
                        buttons += ""</ul>"";
                    }

                    $('.dropup').append(buttons);

                    $('.sticket').click(function () {
                        addticket(this);
                    });


                }

            });
        }


        function fnValidateEmail(email) {
            var expr = /^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,}|[0-9]{1,3})(\]?)$/;
            return expr.test(email);
        };

        function fnHtmlEncode(value) {
            return $('<div />').text(value == null ? '' : String(value)).html().replace(/""/g, '&quot;').replace(/'/g, '&#39;');
        }

    </script>


    <script src=""");
                // CKFinder and CKEditor are loaded before the inline block that calls
                // CKEDITOR.replace and CKFinder.setupCKEditor, which need their globals.
                Write(Href("~/Scripts/ckfinder/ckfinder.js"));
                WriteLiteral(@"""></script>
    <script src=""");
                Write(Href("~/Scripts/ckeditor/ckeditor.js"));
                // The editor replaces txtDescription at full width. enterMode ENTER_BR makes Enter
                // insert a line break instead of starting a new paragraph.
                WriteLiteral(@"""></script>
    <script>

        CKEDITOR.replace('txtDescription', {
            width: '100%',
            enterMode: CKEDITOR.ENTER_BR,
            // Pressing Shift+Enter will create a new <p> element.
            shiftEnterMode: CKEDITOR.ENTER_P,

        });


        CKFinder.setupCKEditor(null, '");
                // Url.Content resolves the CKFinder folder to an application-rooted path, which is
                // passed to CKFinder as its base path.
                Write(Url.Content("~/Scripts/ckfinder/"));
                // The resize uses the window height read once when this script runs. With
                // innerHeight 900, a 60-pixel top bar and a 50-pixel .comment_footer, the editor
                // gets 900 − (60 + 50 + 270) = 520 pixels. It waits for instanceReady so that the
                // txtDescription instance exists when resize is called.
                WriteLiteral(@"');


    </script>
    <script>

        var descheight = window.innerHeight;
        var topsection = document.getElementsByClassName(""top_section"")[0].clientHeight;
        var bottomsection = document.getElementsByClassName(""comment_footer"")[0].clientHeight;

        CKEDITOR.on(""instanceReady"", function (event) {
            CKEDITOR.instances.txtDescription.resize(CKEDITOR.instances.txtDescription.height, descheight - (topsection + bottomsection + 270))
        });
    </script>

    <script src=""");
                // bindmaster is only started from the ready handler, which fires after this
                // synchronous script has run, so .select2() is defined when the lookup callback
                // calls it.
                Write(Href("~/assets/js/select2.min.js"));
                // The Font Awesome stylesheet provides the fa-close delete icon on each attachment
                // row.
                WriteLiteral(@"""></script>
    <link rel=""stylesheet"" href=""https://cdnjs.cloudflare.com/ajax/libs/font-awesome/4.7.0/css/font-awesome.min.css"">


");
            });
            WriteLiteral("\r\n");
        }
    }
}
