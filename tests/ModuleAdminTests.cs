/*
 * Xunit tests for the module admin pages (modules, domains, actions, definitions) and for the
 * desktop's admin panel and window menu, all run through signed-in Browsers on the shared site.
 * The helpers must run in order module, domain, action, because NewDomain reads the new domain's
 * numeric ID from the module view, and NewAction needs that ID. Desktop signs in and creates a
 * desktop that Add fills with windows. Layout turns the page into a compact string of panels and
 * window IDs, and Menu follows a window's menu links. Sql changes rows directly to set up cases
 * the forms cannot reach.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static cylaria.Tests.Browser;

namespace cylaria.Tests
{
    /// <summary>Modules, domains, actions (/module/{action}/admin.aspx), the desktop's admin panel and window menu.</summary>
    [Collection("site")]
    public class ModuleAdminTests
    {
        /// <summary>
        /// The DocumentHtml view control serves as an action's ControlPath and the edit control as
        /// its setting path.
        /// </summary>
        private const string View = "/Desktops/DocumentHtml/DocumentHtml.ascx", Edit = "/Desktops/DocumentHtml/DocumentEdit.ascx";
        private readonly SiteFixture site;

        public ModuleAdminTests(SiteFixture site)
        {
            this.site = site;
        }

        private static string Flat(string html)
        {
            // Removes whitespace between tags, e.g. "</td>\n  <td>" becomes "</td><td>", so row
            // assertions ignore the page's line layout.
            return Regex.Replace(html, ">\\s+<", "><");
        }

        private static void NewModule(Browser b, string id)
        {
            b.Get("/module/edit/admin.aspx");
            b.Submit("btnSave", Form("txtModuleID", id, "txtName", id, "txtDescription", id));
        }

        private static string NewDomain(Browser b, string module, string keyword)
        {
            // Opens the "New domain" link found on the module's view page.
            b.Get(Regex.Match(b.Get("/module/view/" + module + "/admin.aspx"), "href=\"([^\"]*)\">New domain").Groups[1].Value);
            b.Submit("btnSave", Form("txtKeyword", keyword, "txtName", keyword));
            // Returns the new domain's numeric ID from its domainedit link, or "" when no link has
            // that keyword.
            return Regex.Match(b.Html, "domainedit/" + module + "/(\\d+)/admin.aspx\">" + keyword + "<").Groups[1].Value;
        }

        private static void NewAction(Browser b, string domain, string keyword)
        {
            b.Get("/module/actionedit/" + domain + "/admin.aspx");
            // Adds a view action that shows the DocumentHtml control.
            b.Submit("btnSave", Form("txtKeyword", keyword, "ddlControlPath", View, "chkIsView", "on"));
        }

        private Browser Desktop(string name)
        {
            Browser b = site.SignedIn();
            b.Get("/desktop/edit/admin.aspx");
            // The desktop's name becomes its URL segment, as in /name/default.aspx.
            b.Submit("btnSave", Form("txtDesktopName", name, "txtTitle", name, "txtOrderIndex", "1", "ddlPath", "default.ascx"));
            return b;
        }

        /// <summary>Adds a DocumentHtml window through the desktop's admin panel.</summary>
        private static string Add(Browser b, string desk, string panel)
        {
            b.Get("/" + desk + "/default.aspx");
            // The postback on ddlModule fills ddlAction with that module's actions, so it must
            // come before btnAdd.
            b.PostBack("ddlModule", Form("ddlModule", "DocumentHtml"));
            // Picks the action whose option text is "DocumentHtml - DocumentHtml" and posts its
            // numeric value.
            b.Submit("btnAdd", Form("ddlAction", Regex.Match(b.Html, "value=\"(\\d+)\">DocumentHtml - DocumentHtml<").Groups[1].Value, "ddlPanel", panel));
            return Layout(b.Html);
        }

        /// <summary>Panels and their windows in page order, e.g. "L:5,6 C: R:7,".</summary>
        private static string Layout(string html)
        {
            // Each panel header adds " L:", " C:" or " R:" and each window menu adds "id,", in
            // page order. Trimming drops the leading space, giving e.g. "L:5,6, C: R:7,".
            return string.Join("", Regex.Matches(html, "panel_header'>(\\w+)Panel<|id=\"menu_(\\d+)\"").Cast<Match>()
                .Select(m => m.Groups[1].Success ? " " + m.Groups[1].Value[0] + ":" : m.Groups[2].Value + ",")).Trim();
        }

        private static string Menu(Browser b, string desk, string id, string entry)
        {
            // The entry is inserted unescaped into a regex, so callers may pass a pattern. ""
            // matches the window's own properties link.
            Match link = Regex.Match(b.Get("/" + desk + "/default.aspx"), "/module/window\\w*/" + id + "/" + entry + "admin\\.aspx");
            Assert.True(link.Success, entry);
            return b.Get(link.Value);
        }

        [Fact]
        public void ModuleCreatedEditedAndDeletedWithDomainsActionsSettings()
        {
            Browser b = site.SignedIn();
            NewModule(b, "mmt");
            Assert.Contains("<a href=\"/module/view/mmt/admin.aspx\">mmt</a>", b.Html);
            b.Get("/module/edit/mmt/admin.aspx");
            b.Submit("btnSave", Form("txtName", "Renamed", "txtDescription", "changed"));
            Assert.Contains("<td>Renamed</td><td>changed</td>", Flat(b.Html));
            string domain = NewDomain(b, "mmt", "mmtd");
            NewAction(b, domain, "show");
            // A setting row added directly, so the delete below must also clear settings.
            b.Sql("INSERT INTO SYS_ModSetting (ModuleID, Keyword, Val) VALUES ('mmt', 'k', 'v')");
            b.Get("/module/edit/mmt/admin.aspx");
            Assert.DoesNotContain("/module/view/mmt/", b.Submit("btnDelete"));
            // Expects one row whose sum is 0, meaning the module's domains, that domain's actions
            // and the module's settings went with it.
            Assert.Equal("1:0", b.Sql("SELECT (SELECT COUNT(*) FROM SYS_Domain WHERE ModuleID='mmt') + (SELECT COUNT(*) FROM SYS_Action WHERE DomainID="
                + domain + ") + (SELECT COUNT(*) FROM SYS_ModSetting WHERE ModuleID='mmt')"));
            b.Get("/module/edit/admin.aspx");
            // A ModuleID containing a space is refused with this message.
            Assert.Contains("ModuleID chi co the", b.Submit("btnSave", Form("txtModuleID", "bad id")));
        }

        [Fact]
        public void ModuleViewWritesDefinitionThatModuleListImports()
        {
            Browser b = site.SignedIn();
            NewModule(b, "mdf");
            NewAction(b, NewDomain(b, "mdf", "mdfd"), "show");
            Assert.Contains(">mdfd</a>", b.Html);
            Assert.Contains("show</a></td><td>" + View + "</td>", Flat(b.Html));
            // Writes setup/mdf.xml in the site data folder, and the file names the domain keyword.
            Assert.Contains("File generate :/setup/mdf.xml", b.Submit("btnGenDef"));
            Assert.Contains("<Keyword>mdfd</Keyword>", File.ReadAllText(Path.Combine(site.DataDir, "site", "setup", "mdf.xml")));
            b.Get("/module/edit/mdf/admin.aspx");
            Assert.DoesNotContain("/module/view/mdf/", b.Submit("btnDelete"));
            // Imports the definition chosen from the dropdown option whose value ends in /mdf.xml.
            b.Submit("btnImport", Form("ddlDefinions", Regex.Match(b.Html, "value=\"([^\"]*/mdf\\.xml)\"").Groups[1].Value));
            Assert.Contains("<a href=\"/module/view/mdf/admin.aspx\">mdf</a>", b.Get("/module/list/admin.aspx"));
            Assert.Matches(">mdfd</a>.*show</a></td><td>" + View + "</td>", Flat(b.Get("/module/view/mdf/admin.aspx")));
            // Points the action at the module view control, so a visitor reaches that page through
            // the URL /domain/action/module/admin.aspx.
            b.Sql("UPDATE SYS_Action SET ControlPath='/portal/module/module_view.ascx' WHERE Keyword='show'");
            Browser visitor = new Browser(site);
            visitor.Get("/mdfd/show/mdf/admin.aspx");
            // The visitor's click must not write a definition.
            Assert.DoesNotContain("File generate", visitor.Submit("btnGenDef"));
        }

        [Fact]
        public void DomainAddedEditedDeletedAndKeywordInUseRefused()
        {
            Browser b = site.SignedIn();
            NewModule(b, "mdt");
            NewDomain(b, "mdt", "mdta");
            string id = NewDomain(b, "mdt", "mdtb");
            b.Get("/module/domainedit/mdt/" + id + "/admin.aspx");
            // Renaming the second domain to the first's keyword is refused.
            Assert.Contains("Domain is already exist, try another keyword", b.Submit("btnSave", Form("txtKeyword", "mdta")));
            b.Submit("btnSave", Form("txtKeyword", "mdtc", "txtName", "Third"));
            Assert.Contains(">mdtc</a> - Third", b.Html);
            Assert.Contains(">mdta</a>", b.Html);
            b.Get("/module/domainedit/mdt/" + id + "/admin.aspx");
            Assert.DoesNotContain("mdtc", b.Submit("btnDelete"));
            // A module ID containing markup is shown HTML-encoded in the label.
            Assert.Contains("lblModuleID\">&lt;b&gt;mdt</span>", b.Get("/module/domainedit/%3Cb%3Emdt/admin.aspx"));
        }

        [Fact]
        public void ActionAddedWithPathsFromDesktopsEditedDeleted()
        {
            Browser b = site.SignedIn();
            NewModule(b, "mat");
            b.Get("/module/actionedit/" + NewDomain(b, "mat", "matd") + "/admin.aspx");
            // The path dropdown offers the desktops' controls, the edit control among them.
            Assert.Contains("<option value=\"" + Edit + "\">", b.Html);
            Assert.Contains("Keyword chi co the", b.Submit("btnSave", Form("txtKeyword", "bad key")));
            b.Submit("btnSave", Form("txtKeyword", "show", "ddlControlPath", View, "ddlSettingPath", Edit, "chkIsView", "on"));
            // The columns are keyword, control path, setting path and IsView.
            Assert.Contains("show</a></td><td>" + View + "</td><td>" + Edit + "</td><td>True</td>", Flat(b.Html));
            b.Get(Regex.Match(b.Html, "href=\"([^\"]*)\">show<").Groups[1].Value);
            Assert.Contains("selected=\"selected\" value=\"" + Edit + "\"", b.Html);
            b.Submit("btnSave", Form("txtKeyword", "shown"));
            Assert.Contains("shown</a></td><td>" + View + "</td><td>" + Edit + "</td>", Flat(b.Html));
            // Sets a path directly in the database; saving the form unchanged must keep it.
            b.Sql("UPDATE SYS_Action SET ControlPath='/Desktops/Gone.ascx' WHERE Keyword='shown'");
            b.Get(Regex.Match(b.Get("/module/view/mat/admin.aspx"), "href=\"([^\"]*)\">shown<").Groups[1].Value);
            Assert.Contains("shown</a></td><td>/Desktops/Gone.ascx</td><td>" + Edit + "</td>", Flat(b.Submit("btnSave")));
            b.Get(Regex.Match(b.Html, "href=\"([^\"]*)\">shown<").Groups[1].Value);
            Assert.DoesNotContain("shown", b.Submit("btnDelete"));
        }

        [Fact]
        public void AdminPanelAddsWindowToChosenPanelAndOpensAdminFunctions()
        {
            Browser b = Desktop("pat");
            // The panel dropdown lists Left, Center and Right in that order.
            Assert.Matches("ddlPanel\">\\s*<option value=\"LeftPanel\">\\w+</option>\\s*<option value=\"CenterPanel\">\\w+</option>\\s*<option value=\"RightPanel\">", b.Get("/pat/default.aspx"));
            Assert.Contains("/default.css\" rel=\"stylesheet\">", b.PostBack("ddlModule", Form("ddlModule", "DocumentHtml")));
            // The right panel holds one window; the left and center panels stay empty.
            Assert.Matches("^L: C: R:\\d+,$", Add(b, "pat", "RightPanel"));
            b.Submit("btnAdmin");
            Assert.EndsWith("/admin/functions/admin.aspx", b.Url);
            // A visitor sees no admin panel on the desktop and is refused the module list.
            Assert.DoesNotContain("ddlModule", new Browser(site).Get("/pat/default.aspx"));
            Assert.Contains("You have not enough right to acces this action", new Browser(site).Get("/module/list/admin.aspx"));
        }

        [Fact]
        public void WindowPropertiesEditTitleAndFrameSaveRefusedToVisitor()
        {
            Browser b = Desktop("prt");
            // The first number in the layout is the new window's ID.
            string id = Regex.Match(Add(b, "prt", "LeftPanel"), "\\d+").Value;
            // A new window's title defaults to "New Windows".
            Assert.Contains("value=\"New Windows\"", Menu(b, "prt", id, ""));
            b.Submit("btnSave", Form("txtTitle", "Props title", "chkUseFrame", "on", "ddlFramePath", "frame.ascx"));
            Assert.EndsWith("/prt/default.aspx", b.Url);
            Assert.Matches("frame_title\"><span[^>]*>Props title</span>", b.Html);
            NewModule(b, "mwp");
            NewAction(b, NewDomain(b, "mwp", "wpd"), "props");
            // Gives a visitor a route to the window properties form; the visitor's save must leave
            // the title unchanged.
            b.Sql("UPDATE SYS_Action SET ControlPath='/portal/module/module_window.ascx' WHERE Keyword='props'");
            Browser visitor = new Browser(site);
            visitor.Get("/wpd/props/" + id + "/admin.aspx");
            visitor.Submit("btnSave", Form("txtTitle", "Visitor title"));
            Assert.Equal("1:Props title", b.Sql("SELECT Title FROM SYS_Window WHERE ID=" + id));
        }

        [Fact]
        public void WindowMovesUpDownToPanelCopiesAndDeletes()
        {
            Browser b = Desktop("mvt");
            Add(b, "mvt", "LeftPanel");
            // Both windows sit in the left panel, w[0] first.
            string[] w = Regex.Matches(Add(b, "mvt", "LeftPanel"), "\\d+").Cast<Match>().Select(m => m.Value).ToArray();
            Menu(b, "mvt", w[1], "up/");
            Assert.Equal("L:" + w[1] + "," + w[0] + ", C: R:", Layout(b.Get("/mvt/default.aspx")));
            Menu(b, "mvt", w[1], "down/");
            Assert.Equal("L:" + w[0] + "," + w[1] + ", C: R:", Layout(b.Get("/mvt/default.aspx")));
            // w[0] moves to the right panel. The copy of w[1] lands in the left panel in an order
            // not relied on, so both IDs are captured.
            Menu(b, "mvt", w[0], "RightPanel/");
            Menu(b, "mvt", w[1], "copy/");
            Match left = Regex.Match(Layout(b.Get("/mvt/default.aspx")), "^L:(\\d+),(\\d+), C: R:" + w[0] + ",$");
            Assert.Contains(w[1], new[] { left.Groups[1].Value, left.Groups[2].Value });
            // Deletes whichever left window is not w[1], which is the copy.
            Menu(b, "mvt", left.Groups[left.Groups[1].Value == w[1] ? 2 : 1].Value, "delete/");
            Assert.Equal("L:" + w[1] + ", C: R:" + w[0] + ",", Layout(b.Get("/mvt/default.aspx")));
        }

        [Fact]
        public void WindowSettingsShowTheActionsSettingControl()
        {
            Browser b = Desktop("stt");
            // "\d+/" matches the numeric settings link. The page must show ftbContent before
            // txtCacheTime.
            Assert.Matches("ftbContent[\\s\\S]*txtCacheTime", Menu(b, "stt", Regex.Match(Add(b, "stt", "CenterPanel"), "\\d+").Value, "\\d+/"));
        }
    }
}
