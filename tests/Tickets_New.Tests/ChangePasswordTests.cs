/*
 * Checks the password change pages over HTTP against the shared site. Because the tests use the
 * "site" collection, a password changed here stays changed for the other tests that run against
 * the same data.
 */
using System.IO;
using System.Net;
using Xunit;

namespace Tickets_New.Tests
{
    [Collection("site")]
    public class ChangePasswordTests
    {
        private readonly Site site;

        public ChangePasswordTests(Site site)
        {
            this.site = site;
        }

        [Fact]
        public void ChangePassword_RefusesWrongCurrentEmptyOrDifferingNew()
        {
            // A client with no session is redirected rather than shown the form.
            Assert.Equal(HttpStatusCode.Redirect, site.Client().GetAsync("Home/ChangePassword").Result.StatusCode);
            var client = site.SignedIn("priya", "priya123");
            var refusals = new[]
            {
                new[] { "wrong", "fresh1", "fresh1", "The current password is wrong." },
                new[] { "priya123", "", "", "Enter a new password." },
                new[] { "priya123", "fresh1", "fresh2", "The new passwords differ." },
            };
            foreach (var r in refusals)
            {
                var page = Site.Post(client, "Home/ChangePassword", "CurrentPassword", r[0], "NewPassword", r[1], "ConfirmPassword", r[2]);
                Assert.Contains(r[3], page.Content.ReadAsStringAsync().Result);
            }
            // Signing in again with the old password shows that none of the three refusals changed
            // it.
            site.SignedIn("priya", "priya123");
        }

        [Fact]
        public void ChangePassword_Good_LetsTheNewPasswordSignInAndNotTheOld()
        {
            var client = site.SignedIn("rahul", "rahul123");
            var page = Site.Post(client, "Home/ChangePassword", "CurrentPassword", "rahul123", "NewPassword", "rahul456", "ConfirmPassword", "rahul456");
            Assert.Contains("Your password is changed.", page.Content.ReadAsStringAsync().Result);
            site.SignedIn("rahul", "rahul456");
            // The data file must hold only the salted hash, never the plain new password.
            Assert.DoesNotContain("rahul456", File.ReadAllText(Path.Combine(site.Folder, "App_Data/Tickets.xml")));
            // A refused login re-shows the form with 200 instead of redirecting, so OK here means
            // the old password no longer works.
            Assert.Equal(HttpStatusCode.OK, Site.Post(site.Client(), "Home/Login", "UserName", "rahul", "Password", "rahul123").StatusCode);
        }
    }
}
