/*
 * Checks signing in, signing out and the session guard on the new-ticket page, all through the
 * shared running site with redirects left unfollowed.
 */
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tickets_New.Tests
{
    [Collection("site")]
    public class SignInTests
    {
        private readonly Site site;

        public SignInTests(Site site)
        {
            this.site = site;
        }

        [Fact]
        public void SignIn_RefusesWrongOrEmptyPassword_AndTakesTheRightOne()
        {
            var client = site.Client();
            // The empty password is tried as well, because Matches hashes a missing password as ""
            // and must still refuse it.
            foreach (var password in new[] { "wrong", "" })
            {
                var refused = Site.Post(client, "Home/Login", "UserName", "admin", "Password", password);
                Assert.Equal(HttpStatusCode.OK, refused.StatusCode);
                Assert.Contains("Wrong user name or password", refused.Content.ReadAsStringAsync().Result);
            }
            var signedIn = Site.Post(client, "Home/Login", "UserName", "admin", "Password", "admin123");
            // A good login answers with a redirect whose Location is the dashboard path, not with
            // the page itself.
            Assert.Equal("/Tickets/Dashboard", signedIn.Headers.Location.OriginalString);
        }

        [Fact]
        public void New_IsRefusedWithoutSession_AndAfterSignOut()
        {
            Assert.Equal(HttpStatusCode.Redirect, site.Client().GetAsync("Tickets/New").Result.StatusCode);
            var client = site.SignedIn("priya", "priya123");
            Assert.Equal(HttpStatusCode.OK, client.GetAsync("Tickets/New").Result.StatusCode);
            // Fetching the login page abandons the session, so the same client, with its cookie,
            // is signed out after this call.
            client.GetAsync("Home/Login").Wait();
            var refused = client.GetAsync("Tickets/New").Result;
            Assert.Equal(HttpStatusCode.Redirect, refused.StatusCode);
            // The test expects the signed-out request for the new-ticket page to be sent to the
            // site root.
            Assert.Equal("/", refused.Headers.Location.OriginalString);
        }

        [Fact]
        public void New_AsBrandUser_ShowsThePageInTheLayoutWithTheBrand()
        {
            var page = site.SignedIn("kiran", "kiran123").GetAsync("Tickets/New").Result.Content.ReadAsStringAsync().Result;
            Assert.Contains("<h3 class=\"ticket_name mb-2 bb1 pb-2\">Add new ticket</h3>", page);
            Assert.Contains("<div class=\"left_section\">", page);
            Assert.Contains("<div class=\"comment_footer\">", page);
            // Kiran's brand id, 2, is expected to be written into the page's script as a variable.
            Assert.Contains("var brand_id=2;", page);
        }
    }
}
