/*
 * Exercises the ticket endpoints against the shared running site: the lookup lists, file upload,
 * saving tickets, and dashboard paging through user settings. Upload posts multipart files and
 * returns the JSON array of filename and fileuniqueid entries. Save sends a fixed ticket as JSON,
 * with the subject, priority and attached-files text given by the caller. Tickets saved here stay
 * on the shared site, so the dashboard also shows tickets from other tests.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace Tickets_New.Tests
{
    [Collection("site")]
    public class TicketsTests
    {
        private readonly Site site;

        public TicketsTests(Site site)
        {
            this.site = site;
        }

        private static JsonElement Json(HttpResponseMessage response)
        {
            return JsonDocument.Parse(response.Content.ReadAsStringAsync().Result).RootElement;
        }

        /// <summary>
        /// Each file goes in as a form part whose field name and file name are both the given name,
        /// with the body "content of " plus that name, so the stored copy can be checked later.
        /// </summary>
        private static JsonElement Upload(HttpClient client, params string[] names)
        {
            var form = new MultipartFormDataContent();
            foreach (var name in names)
                form.Add(new StringContent("content of " + name), name, name);
            return Json(client.PostAsync("Tickets/Upload", form).Result);
        }

        private static JsonElement Save(HttpClient client, string subject, string priority, string attachedFiles)
        {
            // Every field is sent as a string; ticket_id "0" marks a new ticket, and
            // attached_files is JSON text, not a nested array.
            var ticket = new { ticket_id = "0", subject, comment = "<p>It <b>jams</b></p>", assignee = "2", laststatus = "2", attached_files = attachedFiles, brand = "1", ccs = "boss@example.com", priority };
            var body = new StringContent(JsonSerializer.Serialize(ticket), Encoding.UTF8, "application/json");
            return Json(client.PostAsync("Tickets/SaveTicket", body).Result);
        }

        [Fact]
        public void TicketData_GivesTheFourListsThePageReads()
        {
            var lists = Json(site.SignedIn("admin", "admin123").GetAsync("Tickets/ticketdata").Result);
            // The property names of each list's first entry must appear in this order: users,
            // priorities, brands, statuses.
            var fields = new[] { "user_id user_name group", "priority_id priority_name", "brand_id brand_name", "status_id status_name" };
            Assert.Equal(4, lists.GetArrayLength());
            for (var i = 0; i < 4; i++)
            {
                Assert.NotEqual(0, lists[i].GetArrayLength());
                Assert.Equal(fields[i], string.Join(" ", lists[i][0].EnumerateObject().Select(p => p.Name)));
            }
            // Distinct keeps first-seen order, so the groups must first appear in exactly this
            // order across the users.
            Assert.Equal(new[] { "Support", "Accounts", "Brand Desk" }, lists[0].EnumerateArray().Select(u => u.GetProperty("group").GetString()).Distinct());
        }

        [Fact]
        public void Upload_TwoFiles_GivesTwoIdsAndKeepsBoth()
        {
            var uploaded = Upload(site.SignedIn("admin", "admin123"), "notes.txt", "report.pdf");
            Assert.Equal(new[] { "notes.txt", "report.pdf" }, uploaded.EnumerateArray().Select(f => f.GetProperty("filename").GetString()));
            foreach (var file in uploaded.EnumerateArray())
            {
                // Each upload is expected to be stored under App_Data/Uploads with its
                // fileuniqueid as the file name.
                var kept = Path.Combine(site.Folder, "App_Data/Uploads", file.GetProperty("fileuniqueid").GetString());
                Assert.Equal("content of " + file.GetProperty("filename").GetString(), File.ReadAllText(kept));
            }
        }

        [Fact]
        public void SaveTicket_WithUploadedFiles_RedirectsAndTheDashboardListsIt()
        {
            var client = site.SignedIn("admin", "admin123");
            var uploaded = Upload(client, "screen.png", "log.txt");
            // The upload response is passed back unchanged as the attached_files text.
            var saved = Save(client, "Printer jams on tray 2", "3", uploaded.GetRawText());
            Assert.Equal("Redirect", saved.GetProperty("result").GetString());
            Assert.Equal("/Tickets/Dashboard", saved.GetProperty("url").GetString());
            var dashboard = client.GetAsync("Tickets/Dashboard").Result.Content.ReadAsStringAsync().Result;
            // Assignee "2", priority "3", brand "1" and status "2" are expected to show as priya,
            // High, Paytm and Pending, and the files are listed by their original names.
            Assert.Contains("<td>Printer jams on tray 2</td><td>priya</td><td>High</td><td>Paytm</td><td>Pending</td><td>boss@example.com</td><td>screen.png, log.txt</td>", dashboard);
        }

        [Fact]
        public void SaveTicket_ThatFails_AnswersAnErrorMessageAndSavesNothing()
        {
            var client = site.SignedIn("admin", "admin123");
            // An empty priority is what is expected to make the save fail; the single placeholder
            // entry, filename "0" with an empty id, stands for no files.
            var failed = Save(client, "Ticket with no priority", "", "[{\"filename\":\"0\",\"fileuniqueid\":\"\"}]");
            Assert.True(failed.TryGetProperty("ErrorMessage", out _));
            Assert.DoesNotContain("Ticket with no priority", client.GetAsync("Tickets/Dashboard").Result.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void UserSettings_PageSize_LimitsTheDashboardWithALinkToTheNextPage()
        {
            var client = site.SignedIn("priya", "priya123");
            // Six tickets with a page size of 5 give a full first page plus at least one more, so
            // a page 2 link must appear.
            for (var i = 0; i < 6; i++)
                Save(client, "Paged ticket " + i, "1", "[{\"filename\":\"0\",\"fileuniqueid\":\"\"}]");
            Site.Post(client, "Tickets/UserSettings", "page_size", "5");
            Assert.Contains("<option selected=\"selected\">5</option>", client.GetAsync("Tickets/UserSettings").Result.Content.ReadAsStringAsync().Result);
            var first = client.GetAsync("Tickets/Dashboard").Result.Content.ReadAsStringAsync().Result;
            // Rows are counted by "<tr><td>", so tickets from other tests on the shared site do
            // not matter: with at least six rows, page one holds exactly 5.
            Assert.Equal(5, Regex.Matches(first, "<tr><td>").Count);
            Assert.Contains("href=\"/Tickets/Dashboard?page=2\"", first);
        }
    }
}
