/*
 * Tests of signing in and out, registration, a user's own details and the user list, all run
 * against the shared portal. The Register helper fills in the registration form in a new Browser
 * and returns it, so a test can read where it ended up and what was shown. SignedIn with no
 * arguments signs in the fixture's admin, and with a name and password it returns the page shown
 * after that attempt. Accounts made by one test stay in the shared site.
 */
using System.Collections.Generic;
using Xunit;

namespace cylaria.Tests
{
    [Collection("site")]
    public class UserTests
    {
        private readonly SiteFixture site;

        public UserTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Every call uses a new visitor Browser and gives the full name as "Full " plus the user
        /// name, which the list test looks for.
        /// </summary>
        private Browser Register(string name, string password, string confirm, string email)
        {
            Browser b = new Browser(site);
            b.Get("/user/register/admin.aspx");
            b.Submit("btnRegister", new Dictionary<string, string> { { "txtUserName", name }, { "txtPassword", password },
                { "txtConfirm", confirm }, { "txtEmail", email }, { "txtFullName", "Full " + name } });
            return b;
        }

        [Fact]
        public void AdminSignsInAndDesktopShowsTheSignOutPanel()
        {
            Browser b = site.SignedIn();
            Assert.EndsWith("/default.aspx", b.Url);
            Assert.Contains(">admin</a>", b.Html);
            Assert.Contains("Sign out", b.Html);
            // A signed-in desktop has no Register link.
            Assert.DoesNotContain("Register", b.Html);
        }

        [Fact]
        public void WrongPasswordIsRefusedAndSignsNobodyIn()
        {
            Browser b = site.SignedIn(SiteFixture.Admin, "wrong");
            Assert.Contains("Wrong user name or password.", b.Html);
            // Splitting on the heading gives one more piece than there are headings, so "a<h3>Sign
            // in</h3>b" gives 2 pieces and a count of 1: the refused sign-in shows the form
            // exactly once.
            Assert.Equal(1, b.Html.Split(new[] { "<h3>Sign in</h3>" }, System.StringSplitOptions.None).Length - 1);
            // An unknown name gets the same message as a wrong password.
            Assert.Contains("Wrong user name or password.", site.SignedIn("nobody", SiteFixture.AdminPassword).Html);
            Assert.DoesNotContain("Sign out", b.Get("/"));
        }

        [Fact]
        public void SignOutReturnsToTheVisitorsDesktop()
        {
            Browser b = site.SignedIn();
            b.Get("/user/logout/admin.aspx");
            Assert.EndsWith("/default.aspx", b.Url);
            Assert.Contains("Register", b.Html);
            Assert.DoesNotContain("Sign out", b.Html);
        }

        [Fact]
        public void NewUserRegistersIsSignedInAndIsNotAnAdmin()
        {
            Browser b = Register("newuser", "pw1", "pw1", "new@example.com");
            Assert.EndsWith("/default.aspx", b.Url);
            Assert.Contains(">newuser</a>", b.Html);
            b.Get("/user/list/admin.aspx");
            // A user who is not an admin who asks for the list is sent back to the default
            // desktop, and no e-mail is shown.
            Assert.EndsWith("/default.aspx", b.Url);
            Assert.DoesNotContain("new@example.com", b.Html);
            // Signing in again with the new password proves the account was stored.
            Assert.Contains(">newuser</a>", site.SignedIn("newuser", "pw1").Html);
        }

        [Fact]
        public void RegisterRefusesBadNameMismatchBadEmailAndTakenName()
        {
            Assert.Contains("User name is not valid", Register("bad name", "p", "p", "a@b.c").Html);
            Assert.Contains("Passwords do not match.", Register("someone", "p", "q", "a@b.c").Html);
            Assert.Contains("E-mail is not valid.", Register("someone", "p", "p", "nomail").Html);
            Assert.Contains("This user name is taken.", Register(SiteFixture.Admin, "p", "p", "a@b.c").Html);
            // None of the refused attempts created "someone" with password "p", so that sign-in
            // fails.
            Assert.Contains("Wrong user name or password.", site.SignedIn("someone", "p").Html);
        }

        [Fact]
        public void OwnDetailsShowTheSignedInUser()
        {
            Browser b = site.SignedIn();
            string html = b.Get("/user/private/admin.aspx");
            Assert.Contains("The Admin", html);
            Assert.Contains("admin@example.com", html);
            Browser visitor = new Browser(site);
            visitor.Get("/user/private/admin.aspx");
            // A visitor asking for private details is sent to the sign-in page, checked anywhere
            // in the URL.
            Assert.Contains("/user/login/admin.aspx", visitor.Url);
        }

        [Fact]
        public void AdminSeesEveryUserInTheList()
        {
            // Registering first makes sure a user other than the admin is in the list.
            Register("listed", "pw2", "pw2", "listed@example.com");
            string html = site.SignedIn().Get("/user/list/admin.aspx");
            Assert.Contains("admin@example.com", html);
            Assert.Contains("Full listed", html);
            Assert.Contains("listed@example.com", html);
            Browser visitor = new Browser(site);
            visitor.Get("/user/list/admin.aspx");
            // Visitors are sent away from the list just as users who are not admins are.
            Assert.EndsWith("/default.aspx", visitor.Url);
        }
    }
}
