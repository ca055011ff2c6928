/*
 * Tests the HTML document window on the home desktop: visitors see its content, and the admin also
 * gets an edit link to the window's setting screen, where the HTML and its cache time are edited
 * and saved. OpenEditor signs in and follows that link, and edits keep the welcome content so
 * later tests still find it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace cylaria.Tests
{
    [Collection("site")]
    public class DocumentHtmlTests
    {
        private readonly SiteFixture site;

        public DocumentHtmlTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>Opens the welcome window's edit link from the home desktop as the admin.</summary>
        private Browser OpenEditor()
        {
            Browser b = site.SignedIn();
            // Finds the href of the anchor whose id ends in lnkEdit.
            Match link = Regex.Match(b.Get("/"), "id=\"[^\"]*lnkEdit\"[^>]*href=\"([^\"]*)\"");
            Assert.True(link.Success, "no edit link for the admin");
            Assert.Matches("/module/windowsetting/\\d+/\\d+/admin\\.aspx$", link.Groups[1].Value);
            b.Get(link.Groups[1].Value);
            return b;
        }

        [Fact]
        public void WindowShowsWelcomeHtmlWithEditLinkOnlyForAdmin()
        {
            string html = new Browser(site).Get("/");
            Assert.Contains("<h1>Welcome</h1>", html);
            Assert.Contains("Your portal is set up.", html);
            Assert.DoesNotContain("lnkEdit", html);
            Assert.DoesNotContain("windowsetting", html);
            OpenEditor();
        }

        [Fact]
        public void EditorShowsHtmlAndCacheTimeAndReminderLinksFillIt()
        {
            Browser b = OpenEditor();
            Assert.Matches("<textarea[^>]*ftbContent[^>]*>[^<]*&lt;h1&gt;Welcome", b.Html);
            Match box = Regex.Match(b.Html, "<input[^>]*name=\"[^\"]*txtCacheTime\"[^>]*id=\"([^\"]*)\"[^>]*>");
            Assert.True(box.Success);
            Assert.Contains("value=\"43200\"", box.Value);
            // The script must target the cache box by its rendered id, which is read from the
            // input matched above.
            Assert.Matches("<script type='text/javascript'>\\s*function setvalue\\(val\\)\\s*\\{\\s*var c = document.getElementById\\('"
                + box.Groups[1].Value + "'\\);\\s*if\\(c\\) c.value = val;\\s*\\}\\s*</script>", b.Html);
            // The links set the box in minutes: 1440 is 24 times 60, 43200 is 30 days and 525600
            // is 365 days.
            Assert.Contains("<a href='javascript:setvalue(1440)'>a day</a>", b.Html);
            Assert.Contains("<a href='javascript:setvalue(43200)'>a month</a>", b.Html);
            Assert.Contains("<a href='javascript:setvalue(525600)'>an year</a>", b.Html);
        }

        [Fact]
        public void SaveReturnsToDesktopShowingNewHtml()
        {
            // The cached copy made here must not be served after the save.
            new Browser(site).Get("/"); // fills the window's cache
            Browser b = OpenEditor();
            string mark = "<p id=\"edited\">Edited " + Guid.NewGuid().ToString("N") + "</p>";
            // The old content is decoded from the textarea and kept after the mark, so the welcome
            // text other tests look for stays.
            string old = Regex.Match(b.Html, "<textarea[^>]*>\\s*(.*?)</textarea>", RegexOptions.Singleline).Groups[1].Value;
            b.Submit("btnSave", new Dictionary<string, string> { { "ftbContent", mark + System.Net.WebUtility.HtmlDecode(old) }, { "txtCacheTime", "1440" } });
            Assert.EndsWith("/Home/default.aspx", b.Url);
            Assert.Contains(mark, b.Html);
            Assert.Contains(mark, new Browser(site).Get("/"));
        }

        [Fact]
        public void CacheTimeNotANumberShowsErrorAndSavesNothing()
        {
            Browser b = OpenEditor();
            string html = b.Submit("btnSave", new Dictionary<string, string> { { "ftbContent", "<p>Not saved</p>" }, { "txtCacheTime", "a day" } });
            // The cache time is not a number, so the parse error is shown, and neither the page
            // visitors see nor the editor holds the new HTML.
            Assert.Contains("Input string was not in a correct format.", html);
            Assert.DoesNotContain("Not saved", new Browser(site).Get("/"));
            Assert.DoesNotContain("Not saved", OpenEditor().Html);
        }
    }
}
