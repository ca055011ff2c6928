/*
 * Xunit tests that drive the image gallery page through a Browser against the shared "site"
 * fixture. Each test first creates its own uniquely named folders and images straight on disk
 * under the data folder's upload directory, then checks both the returned HTML and the file
 * system. A Browser keeps the last page it fetched, so every Follow, Submit or Upload acts on the
 * page loaded just before it, and a Get must come first. The helpers find links by regex and count
 * images by their tags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace cylaria.Tests
{
    /// <summary>The image gallery /portal/galery/ImageGalery.aspx: folders and images under upload/.</summary>
    [Collection("site")]
    public class GalleryTests
    {
        private const string Page = "/portal/galery/ImageGalery.aspx";
        private readonly SiteFixture site;
        private readonly string upload;
        /// <summary>
        /// Bytes written as the content of every test image and sent as the uploaded file.
        /// </summary>
        private static readonly byte[] Jpeg = { 0xFF, 0xD8, 0xFF, 0xE0, 0, 0x10, 0x4A, 0x46, 0x49, 0x46, 0, 1, 0xFF, 0xD9 };

        public GalleryTests(SiteFixture site)
        {
            this.site = site;
            // The gallery lists this directory, and its images are served under /upload/ (see the
            // src checks).
            upload = Path.Combine(site.DataDir, "site", "upload");
        }

        /// <summary>
        /// Adds the first eight hex digits of a fresh GUID, e.g. "browse" plus eight digits, so
        /// tests sharing one site never see each other's folders.
        /// </summary>
        private static string Unique(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 8); }

        /// <summary>
        /// Counts each "&lt;img " tag on the page as one image.
        /// </summary>
        private static int Images(string html) { return Regex.Matches(html, "<img ").Count; }

        /// <summary>Follows the first gallery link whose href starts with that and whose text is that.</summary>
        private static string Follow(Browser b, string href, string text = "[^<]*")
        {
            // The href prefix is escaped and matched literally; text is a regex, by default any
            // link text. The first match in page order wins.
            Match m = Regex.Match(b.Html, "href=\"(" + Regex.Escape(href) + "[^\"]*)\">" + text + "<");
            Assert.True(m.Success, "no link " + href);
            // Decodes entities such as &amp; and resolves the href against the current URL, so
            // relative links and query strings post correctly.
            return b.Get(new Uri(new Uri(b.Url), WebUtility.HtmlDecode(m.Groups[1].Value)).PathAndQuery);
        }

        [Fact]
        public void BrowsesFoldersAndImagesOfASubFolderAndBackUp()
        {
            string name = Unique("browse");
            Directory.CreateDirectory(Path.Combine(upload, name, "inner"));
            File.WriteAllBytes(Path.Combine(upload, name, "pic.jpg"), Jpeg);
            Browser b = new Browser(site);
            Assert.Contains(">" + name + "</a>", b.Get(Page));
            // Folder links carry cpath with the slash encoded as %2f.
            string html = Follow(b, "ImageGalery.aspx?cpath=%2f", name);
            Assert.Contains(">inner</a>", html);
            Assert.Contains("src=\"/upload/" + name + "/pic.jpg\"", html);
            Assert.Contains("alt=\"pic.jpg\"", html);
            Assert.Equal(1, Images(html));
            // The ".." link leads back to the parent, where the inner folder of the subfolder is
            // no longer listed.
            html = Follow(b, "ImageGalery.aspx?cpath=", "\\.\\.");
            Assert.Contains(">" + name + "</a>", html);
            Assert.DoesNotContain(">inner</a>", html);
        }

        [Fact]
        public void PagesMoreThanTwentyImagesOfAFolder()
        {
            string name = Unique("page");
            Directory.CreateDirectory(Path.Combine(upload, name));
            // Twenty-two images: with a page size of 20, page 1 shows 20 and page 2 shows the
            // other 2.
            for (int i = 0; i < 22; i++) File.WriteAllBytes(Path.Combine(upload, name, i + ".jpg"), Jpeg);
            Browser b = new Browser(site);
            string html = b.Get(Page + "?cpath=/" + name);
            Assert.Equal(20, Images(html));
            Assert.Contains("tblPaging", html);
            html = Follow(b, "/portal/galery/ImageGalery.aspx?pg=2", "2");
            Assert.Equal(2, Images(html));
        }

        [Fact]
        public void CreatesAndDeletesAFolder()
        {
            string name = Unique("new");
            Browser b = new Browser(site);
            b.Get(Page);
            Assert.Contains(">" + name + "</a>", b.Submit("btnAdd", new Dictionary<string, string> { { "txtFolderName", name } }));
            Assert.True(Directory.Exists(Path.Combine(upload, name)));
            // In the HTML the query separator is written as &amp;, so the prefix includes it.
            Assert.Contains("Delete the folder", Follow(b, "ImageGalery.aspx?action=ImageFolDel&amp;id=%2f" + name));
            Assert.DoesNotContain(">" + name + "</a>", b.Submit("btnDelete"));
            Assert.False(Directory.Exists(Path.Combine(upload, name)));
        }

        [Fact]
        public void UploadsAndDeletesAnImage()
        {
            string name = Unique("up");
            Directory.CreateDirectory(Path.Combine(upload, name));
            Browser b = new Browser(site);
            b.Get(Page + "?cpath=/" + name);
            string html = b.Upload("btnUpload", "uploadFile", "photo.JPG", Jpeg);
            Assert.Equal(1, Images(html));
            // The stored name is hex digits with a lowercase .jpg, not the uploaded name
            // photo.JPG.
            Assert.Matches("src=\"/upload/" + name + "/[0-9a-f]+\\.jpg\"", html);
            Assert.Single(Directory.GetFiles(Path.Combine(upload, name), "*.jpg"));
            Assert.Contains("Delete the image", Follow(b, "ImageGalery.aspx?action=ImageFileDel&amp;id=%2fupload%2f" + name + "%2f"));
            b.Submit("btnDelete");
            Assert.Empty(Directory.GetFiles(Path.Combine(upload, name)));
            Assert.Equal(0, Images(b.Get(Page + "?cpath=/" + name)));
        }

        [Fact]
        public void RefusesExistingOrOutsideFoldersNonImagesAndDeletesOutsideUpload()
        {
            string name = Unique("rule");
            Directory.CreateDirectory(Path.Combine(upload, name));
            Browser b = new Browser(site);
            b.Get(Page);
            // The refusal is expected at the very start of the response.
            Assert.StartsWith("Folder is exist", b.Submit("btnAdd", new Dictionary<string, string> { { "txtFolderName", name } }));
            // Each name climbs out of the current folder, and each is refused on a freshly loaded
            // page.
            foreach (string bad in new[] { "..", "../" + name, name + "/../../" + name })
            {
                b.Get(Page);
                Assert.StartsWith("Invalid folder name", b.Submit("btnAdd", new Dictionary<string, string> { { "txtFolderName", bad } }));
            }
            // No folder of that name appears beside upload.
            Assert.False(Directory.Exists(Path.Combine(site.DataDir, "site", name)));

            b.Get(Page + "?cpath=/" + name);
            // A .txt upload is refused, so the folder stays empty.
            b.Upload("btnUpload", "uploadFile", "notes.txt", new byte[] { 65, 66 });
            Assert.Empty(Directory.GetFiles(Path.Combine(upload, name)));

            b.Get(Page + "?action=ImageFolDel&id=/..");
            Assert.StartsWith("Folder not found", b.Submit("btnDelete"));
            // Deleting a file path outside upload leaves both web.config and the upload directory
            // in place.
            b.Get(Page + "?action=ImageFileDel&id=/web.config");
            b.Submit("btnDelete");
            Assert.True(File.Exists(Path.Combine(site.DataDir, "site", "web.config")));
            Assert.True(Directory.Exists(upload));
        }

        [Fact]
        public void ListsNoFolderOrImageOutsideUpload()
        {
            string name = Unique("outside");
            Directory.CreateDirectory(Path.Combine(site.DataDir, "site", name, "inner"));
            File.WriteAllBytes(Path.Combine(site.DataDir, "site", name, "pic.jpg"), Jpeg);
            // A cpath that climbs out of upload reports the folder missing and lists nothing from
            // it.
            string html = new Browser(site).Get(Page + "?cpath=/../" + name);
            Assert.StartsWith("Folder not found", html);
            Assert.DoesNotContain(">inner</a>", html);
            Assert.Equal(0, Images(html));
        }

        [Fact]
        public void LoadsOnlyTheGalleryScreensAsAction()
        {
            // An action naming another control path is refused, and the paging control is never
            // loaded.
            string html = new Browser(site).Get(Page + "?action=../controls/vspaging");
            Assert.StartsWith("Invalid action", html);
            Assert.DoesNotContain("tblPaging", html);
        }
    }
}
