/*
 * Drives the admin tools through a Browser against the shared site fixture. All tests but the
 * visitor one sign in as admin, load a tool's page, press its buttons through Submit or PostBack,
 * and assert on the returned HTML. Side effects are checked through the SQL console page or the
 * fixture's captured mails. The site collection makes these tests share one fixture, and xUnit
 * does not run them in parallel with other tests in that collection.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;
using static cylaria.Tests.Browser;

namespace cylaria.Tests
{
    [Collection("site")]
    public class AdminToolsTests
    {
        private readonly SiteFixture site;

        public AdminToolsTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void FunctionsMenuShowsLinksAndClientAddressAndClearsCache()
        {
            Browser b = site.SignedIn();
            string html = b.Get("/admin/functions/admin.aspx");
            foreach (string link in new[] { "/user/list/", "/desktop/list/", "/desktop/sitelist/", "/module/list/",
                "/admin/sql/", "/admin/log/", "/admin/sendemail/", "/admin/migration/" })
                Assert.Contains("href=\"" + link + "admin.aspx\"", html);
            // Single rather than Contains: the client address must appear exactly once.
            Assert.Single(Regex.Matches(html, "lblIP\">127.0.0.1</span>"));
            Assert.Contains("alert('Xoa cache thanh cong')", b.Submit("btnClearCache"));
        }

        [Fact]
        public void VisitorWhoIsNotAdminIsSentHomeFromEveryTool()
        {
            foreach (string action in new[] { "functions", "sql", "log", "sendemail", "migration" })
            {
                // A new Browser per tool that is never signed in, so each tool's redirect is
                // checked on its own.
                Browser b = new Browser(site);
                b.Get("/admin/" + action + "/admin.aspx");
                Assert.EndsWith("/default.aspx", b.Url);
            }
        }

        [Fact]
        public void SqlConsoleListsTablesShowsColumnsRunsSelectAndStatementAndShowsBadSql()
        {
            Browser b = site.SignedIn();
            Assert.Contains("<option value=\"USR_Users\">", b.Get("/admin/sql/admin.aspx"));
            Assert.Contains("<td>SYS_Desktop</td>", b.Submit("btnTree"));
            string cols = b.Submit("btnTable", Form("ddlTablename", "USR_Users"));
            Assert.Contains("<td>RegistedDate</td><td>datetime</td>", cols);
            string sel = b.Submit("btnRun", Form("txtQuery", "SELECT UserName FROM USR_Users WHERE UserName = 'admin'"));
            Assert.Contains("<td>admin</td>", sel);
            Assert.Contains("/default.css\" rel=\"stylesheet\">", sel);
            Assert.Contains("lblMessage\">1</span>", sel);
            // Setting Fullname to itself still counts the one matched row, so the message is 1
            // although no value changes.
            Assert.Contains("lblMessage\">1</span>", b.Submit("btnRun", Form("txtQuery", "UPDATE USR_Users SET Fullname = Fullname WHERE UserName = 'admin'")));
            // The SQLite error text must begin the returned response, before any page markup.
            Assert.StartsWith("near \"SELEC\": syntax error", b.Submit("btnRun", Form("txtQuery", "SELEC nothing")));
        }

        [Fact]
        public void LogShowsVisitorsAndRegistrationsPerDayBetweenTwoDates()
        {
            // A visitor's request first, so that today has at least one visit to count.
            new Browser(site).Get("/");
            Browser b = site.SignedIn();
            string html = b.Get("/admin/log/admin.aspx");
            // Days counted from the base date in the code, the form a Calendar day link posts as
            // its argument; yesterday is today - 1.
            int today = (DateTime.Today - new DateTime(2000, 1, 1)).Days;
            html = b.PostBack(Regex.Match(html, "__doPostBack\\('([^']*cldFrom)'").Groups[1].Value, Form("__EVENTARGUMENT", (today - 1).ToString()));
            b.PostBack(Regex.Match(html, "__doPostBack\\('([^']*cldTo)'").Groups[1].Value, Form("__EVENTARGUMENT", today.ToString()));
            // Whitespace is removed before matching, which is why the patterns read <trclass=....
            html = Regex.Replace(b.Submit("btnRun"), "\\s+", "");
            Assert.Contains("<tr><td>" + DateTime.Today.AddDays(-1).ToString("dd-MM") + "</td><td>0</td><td>0</td></tr>", html);
            // Today's row carries the odd class, and both of its counts must be at least one.
            Match m = Regex.Match(html, "<trclass=\"odd\"><td>" + DateTime.Today.ToString("dd-MM") + "</td><td>(\\d+)</td><td>(\\d+)</td>");
            Assert.True(int.Parse(m.Groups[1].Value) >= 1 && int.Parse(m.Groups[2].Value) >= 1, html);
            b.PostBack(Regex.Match(b.Html, "__doPostBack\\('([^']*cldFrom)'").Groups[1].Value, Form("__EVENTARGUMENT", today.ToString()));
            html = Regex.Replace(b.Submit("btnRun"), "\\s+", "");
            // With both dates on today, the table must end right after today's single row.
            Assert.Matches("<th>Registrations</th></tr><tr><td>" + DateTime.Today.ToString("dd-MM") + "</td><td>\\d+</td><td>\\d+</td></tr></table>", html);
        }

        [Fact]
        public void SendEmailDeliversHtmlContentToTheSink()
        {
            Browser b = site.SignedIn();
            b.Get("/admin/sendemail/admin.aspx");
            // The content mixes a newline, a [b] tag, a < sign and an unknown [note] tag; the mail
            // must carry these as <br>, <b>, &lt; and unchanged text.
            b.Submit("btnSend", Form("txtTo", "reader@example.com", "txtSubject", "Admin notice", "txtContent", "Line one\n[b]bold[/b] 3 < 4 [note]"));
            // Mails are picked by subject, since the fixture's sink is shared by the tests.
            string mail = Array.Find(site.Mails(), x => x.Contains("Subject: Admin notice"));
            Assert.NotNull(mail);
            Assert.Contains("To: <reader@example.com>", mail);
            Assert.Contains("Content-Type: text/html", mail);
            Assert.Contains("Line one<br><b>bold</b> 3 &lt; 4 [note]", mail);
        }

        [Fact]
        public void MigrationMovesTableRowsFromOneSiteNameToAnother()
        {
            Browser b = site.SignedIn();
            b.Sql("INSERT INTO SYS_Desktop (DesktopName, SiteName, IsHome, OrderIndex) VALUES ('Moving', 'oldsite.test', 0, 1)");
            b.Get("/admin/migration/admin.aspx");
            string done = b.Submit("btnRun", Form("ddlTable", "SYS_Desktop", "txtFromSite", "oldsite.test", "txtToSite", "newsite.test"));
            Assert.Contains("alert('thanh cong!')", done);
            b.Get("/admin/sql/admin.aspx");
            string rows = b.Submit("btnRun", Form("txtQuery", "SELECT SiteName FROM SYS_Desktop WHERE DesktopName = 'Moving'"));
            Assert.Contains("<td>newsite.test</td>", rows);
            Assert.DoesNotContain("<td>oldsite.test</td>", rows);
        }
    }
}
