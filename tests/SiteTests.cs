/*
 * Tests that drive the shared test portal through Browser objects and check the pages it returns:
 * setup messages and the redirect once setup is done, the home desktop's title, metadata,
 * centre-panel layout and visit log, named desktops, host aliases and framed windows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net;
using Xunit;

namespace cylaria.Tests
{
    /// <summary>
    /// Joining the "site" collection gives each test the shared SiteFixture and stops these tests
    /// running in parallel with others in that collection.
    /// </summary>
    [Collection("site")]
    public class SiteTests
    {
        private readonly SiteFixture site;

        public SiteTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void SetupRefusesBadInputThenSetsUpAndGoesHome()
        {
            // The three setup outcomes come from fixture properties, not from requests made here.
            Assert.Contains("User Admin is not valided", site.SetupBadName);
            Assert.Contains("Password is not math!", site.SetupMismatch);
            Assert.Contains("Your portal is set up.", site.SetupDone);
            Browser b = new Browser(site);
            b.Get("/setup.aspx");
            // Once setup is done, asking for the setup page lands on the default desktop.
            Assert.EndsWith("/default.aspx", b.Url);
        }

        [Fact]
        public void HomeDesktopShowsWelcomeWindowInCenterPanelAndLogsTheVisit()
        {
            string html = new Browser(site).Get("/");
            Assert.Matches("<title>\\s*Test portal\\s*</title>", html);
            Assert.Contains("<meta name=\"description\" content=\"A portal under test\">", html);
            int center = html.IndexOf("CenterPanel\"");
            // IndexOf gives -1 for a missing marker, so center > 0 fails when there is no
            // CenterPanel, and the welcome text must come after it.
            Assert.True(center > 0 && html.IndexOf("Your portal is set up.") > center);
            // The log file is named by today's local date in yyyyMMdd form.
            string log = Path.Combine(site.DataDir, "site", "logs", DateTime.Now.ToString("yyyyMMdd") + ".xml");
            Assert.Contains("127.0.0.1", File.ReadAllText(log));
        }

        [Fact]
        public void NamedDesktopShowsByItsName()
        {
            string html = new Browser(site).Get("/Home/default.aspx");
            Assert.Contains("Your portal is set up.", html);
        }
    
        [Fact]
        public void UnknownHostWithAnAliasGoesToTheAliasedSite()
        {
            Browser admin = site.SignedIn();
            // Authority keeps the port, so the alias row and the expected redirect both name host
            // and port.
            string siteName = new Uri(site.BaseUrl).Authority;
            admin.Sql("INSERT INTO SYS_Alias (Alias, Site) VALUES ('alias.test', '" + siteName + "')");
            HttpResponseMessage response = site.Visit("alias.test");
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.Equal("http://" + siteName + "/", response.Headers.Location.ToString());
        }

        [Fact]
        public void FramedWindowShowsInItsFrameWithTitleAndShowHideLinks()
        {
            Browser admin = site.SignedIn();
            admin.Get("/module/window/1/admin.aspx");
            // Saves window 1 with a title and a frame, then checks the result as a visitor who is
            // not signed in.
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtTitle", "Framed welcome" }, { "chkUseFrame", "on" }, { "ddlFramePath", "frame.ascx" } });
            string html = new Browser(site).Get("/");
            Assert.Contains("Framed welcome", html);
            Assert.Contains("javascript:_hideGroup(", html);
            Assert.Contains("javascript:_showGroup(", html);
            Assert.Contains("Your portal is set up.", html);
        }
    }
}
