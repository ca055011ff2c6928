/*
 * Exercises desktop and site administration through the site as a signed-in admin. Desktops and
 * sites are created with NewDesktop and NewSite, checked on the list pages, by visiting the site
 * and by SQL through Browser.Sql, and each test deletes what it creates. Sql answers with a row
 * count, a colon and the values, so tests take the part after the colon or check the count prefix.
 * Site pages are addressed by the site name with its dots turned into underscores.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;
using static cylaria.Tests.Browser;

namespace cylaria.Tests
{
    /// <summary>Desktop and site administration (/desktop/{action}/admin.aspx).</summary>
    [Collection("site")]
    public class DesktopAdminTests
    {
        private readonly SiteFixture site;

        public DesktopAdminTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// The fields are name and value pairs; gives the page reached after the save.
        /// </summary>
        private static string NewDesktop(Browser b, params string[] fields)
        {
            b.Get("/desktop/edit/admin.aspx");
            return b.Submit("btnSave", Form(fields));
        }

        /// <summary>
        /// A new site gets its name plus title as its title, and the default skin.
        /// </summary>
        private static void NewSite(Browser b, string name)
        {
            b.Get("/desktop/sitenew/admin.aspx");
            b.Submit("btnSave", Form("txtSiteName", name, "txtTitle", name + " title", "ddlSkin", "default"));
        }

        [Fact]
        public void DesktopListPagesThroughDesktopsOfEverySite()
        {
            Browser b = site.SignedIn();
            NewSite(b, "pages.test");
            // Ten desktops on one site make the list run over more than one page.
            for (int i = 0; i < 10; i++) NewDesktop(b, "txtDesktopName", "Pg" + i, "ddlSites", "pages.test");
            string html = b.Get("/desktop/list/admin.aspx");
            // The first page shows ten edit links, whichever desktops they belong to.
            Assert.Equal(10, Regex.Matches(html, "/desktop/edit/\\d+/admin.aspx").Count);
            string all = html;
            // Follows each numbered page link found on the first page and joins the pages, so
            // every new desktop must show on one of them.
            foreach (Match m in Regex.Matches(html, "<a href=\"(/desktop/list/admin.aspx\\?pg=\\d+)\">\\d+</a>"))
                all += b.Get(m.Groups[1].Value);
            for (int i = 0; i < 10; i++) Assert.Contains(">Pg" + i + "</a>", all);
            // Deleting the site removes its ten desktops as well.
            b.Get("/desktop/siteedit/pages_test/admin.aspx");
            b.Submit("btnDelete");
        }

        [Fact]
        public void NewDesktopIsCheckedSavedEditedMadeHomeAndDeletedWithItsWindows()
        {
            Browser b = site.SignedIn();
            // A name with a space and an exclamation mark is refused, and so is Home, which the
            // default site already has.
            Assert.Contains("Desktopname is not valided", NewDesktop(b, "txtDesktopName", "bad name!"));
            Assert.Contains("duplicate desktopName", NewDesktop(b, "txtDesktopName", "Home"));
            NewDesktop(b, "txtDesktopName", "News", "txtTitle", "News", "txtOrderIndex", "5");
            Assert.Contains(">News</a>", b.Html);
            // The part after the colon is the new desktop's ID.
            string id = b.Sql("SELECT ID FROM SYS_Desktop WHERE DesktopName='News'").Split(':')[1];
            b.Get("/desktop/edit/" + id + "/admin.aspx");
            Assert.Contains("duplicate desktopName", b.Submit("btnSave", Form("txtDesktopName", "Home")));
            b.Get("/desktop/edit/" + id + "/admin.aspx");
            // Making News the home desktop changes the title served at the root; the next step
            // makes Home the home again, leaving the site as other tests expect.
            b.Submit("btnSave", Form("txtTitle", "Latest news", "chkIsHome", "on"));
            Assert.Matches("<title>\\s*Latest news\\s*</title>", b.Get("/"));
            string home = b.Sql("SELECT ID FROM SYS_Desktop WHERE DesktopName='Home' AND SiteName='127.0.0.1'").Split(':')[1];
            b.Get("/desktop/edit/" + home + "/admin.aspx");
            b.Submit("btnSave", Form("chkIsHome", "on"));
            Assert.Matches("<title>\\s*Test portal\\s*</title>", b.Get("/"));
            // A window put straight into the table shows that deleting the desktop deletes its
            // windows too.
            b.Sql("INSERT INTO SYS_Window (DesktopID, PanelSide, ActionID, OrderIndex, Title, UseFrame, FramePath) VALUES (" + id + ", 'CenterPanel', 1, 1, 'w', 0, '')");
            b.Get("/desktop/edit/" + id + "/admin.aspx");
            b.Submit("btnDelete");
            Assert.DoesNotContain(">News</a>", b.Html);
            Assert.StartsWith("0:", b.Sql("SELECT ID FROM SYS_Window WHERE DesktopID=" + id));
        }

        [Fact]
        public void SiteListShowsTheSites()
        {
            string html = site.SignedIn().Get("/desktop/sitelist/admin.aspx");
            Assert.Contains("href=\"/desktop/sitenew/admin.aspx\"", html);
            // The site's name link and its title sit in neighbouring cells of one row.
            Assert.Matches(">127.0.0.1</a>\\s*</td>\\s*<td>Test portal</td>", html);
            Assert.Contains("href=\"/desktop/siteedit/127_0_0_1/admin.aspx\"", html);
        }

        [Fact]
        public void NewSiteGetsItsHomeDesktopAndADuplicateIsRefused()
        {
            Browser b = site.SignedIn();
            string skins = b.Get("/desktop/sitenew/admin.aspx");
            Assert.Contains("<option value=\"default\">default</option>", skins);
            NewSite(b, "shop.test");
            Assert.Contains(">shop.test</a>", b.Html);
            // A new site gets a Home desktop marked as home.
            Assert.StartsWith("1:", b.Sql("SELECT ID FROM SYS_Desktop WHERE SiteName='shop.test' AND DesktopName='Home' AND IsHome=1"));
            // Padding and a change of case still match the existing site, so the duplicate message
            // appears.
            NewSite(b, " Shop.Test ");
            Assert.Contains("Da ton tai website voi ten nay", b.Html);
            b.Get("/desktop/siteedit/shop_test/admin.aspx");
            b.Submit("btnDelete");
        }

        [Fact]
        public async Task SiteIsEditedThenDeletedWithItsDesktopsAndWindows()
        {
            Browser b = site.SignedIn();
            NewSite(b, "edit.test");
            b.Get("/desktop/siteedit/edit_test/admin.aspx");
            // An empty skin is accepted and shows as the selected empty option.
            b.Submit("btnSave", Form("txtTitle", "Edited", "txtDescription", "Edited desc", "ddlSkin", ""));
            Assert.Matches(">edit.test</a>\\s*</td>\\s*<td>Edited</td>\\s*<td>Edited desc</td>", b.Html);
            string html = b.Get("/desktop/siteedit/edit_test/admin.aspx");
            Assert.Contains("<option selected=\"selected\" value=\"\"></option>", html);
            b.Submit("btnSave", Form("ddlSkin", "default"));
            Assert.StartsWith("1:", b.Sql("SELECT Skin FROM SYS_Site WHERE SiteName='edit.test' AND Skin='default'"));
            // A window on each of the site's desktops, to see them go with the site.
            b.Sql("INSERT INTO SYS_Window (DesktopID, PanelSide, ActionID, OrderIndex, Title, UseFrame, FramePath) SELECT ID, 'CenterPanel', 1, 1, 'w', 0, '' FROM SYS_Desktop WHERE SiteName='edit.test'");
            string desk = b.Sql("SELECT ID FROM SYS_Desktop WHERE SiteName='edit.test'").Split(':')[1];
            // A request under the site's host name gets a page titled with the title given when
            // the site was made.
            Assert.Matches("<title>\\s*edit.test title\\s*</title>", await site.Visit("edit.test").Content.ReadAsStringAsync());
            b.Get("/desktop/siteedit/edit_test/admin.aspx");
            b.Submit("btnDelete");
            // After the delete the host name still gets a page, but with an empty title.
            Assert.Matches("<title>\\s*</title>", await site.Visit("edit.test").Content.ReadAsStringAsync());
            Assert.DoesNotContain(">edit.test</a>", b.Html);
            Assert.StartsWith("0:", b.Sql("SELECT ID FROM SYS_Desktop WHERE SiteName='edit.test'"));
            Assert.StartsWith("0:", b.Sql("SELECT ID FROM SYS_Window WHERE DesktopID=" + desk));
        }

        [Fact]
        public void MakingADesktopHomeLeavesOtherSitesAlone()
        {
            Browser b = site.SignedIn();
            NewDesktop(b, "txtDesktopName", "Twin");
            NewSite(b, "twin.test");
            // Desktop names may repeat across sites; making twin.test's Twin its home must not
            // touch the default site's desktops.
            NewDesktop(b, "txtDesktopName", "Twin", "ddlSites", "twin.test", "chkIsHome", "on");
            Assert.Equal("1:twin.test", b.Sql("SELECT SiteName FROM SYS_Desktop WHERE DesktopName='Twin' AND IsHome=1"));
            b.Get("/desktop/siteedit/twin_test/admin.aspx");
            b.Submit("btnDelete");
            // With twin.test gone, only the default site's Twin is left, so its ID is the one
            // found.
            string id = b.Sql("SELECT ID FROM SYS_Desktop WHERE DesktopName='Twin'").Split(':')[1];
            b.Get("/desktop/edit/" + id + "/admin.aspx");
            b.Submit("btnDelete");
        }
    }
}
