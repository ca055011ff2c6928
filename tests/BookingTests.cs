/*
 * Drives the booking module through the site as an admin and as visitors. The constructor imports
 * the module once, builds a desktop with its three windows and sets the module's mailto. Each test
 * then posts one window's form and checks both the mail captured by the site fixture and the page
 * returned. Book finds the window's control prefix, reads the captcha through ReadCode and Draw
 * unless a code is given, and counts mails before and after the submit, and AssertBooked checks
 * the result. Windows are addressed by their index on the desktop, 0 to 2 in the order room, tour,
 * flight, and tests that change the mailto set it back through window 0.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;
using static cylaria.Tests.Browser;

namespace cylaria.Tests
{
    /// <summary>
    /// Booking module: imported from setup/Booking.xml, its room, tour and flight windows added to a desktop
    /// "Bookings", the bookings mailed to the module's mailto. The captcha is read from its image as a person
    /// reads it: each candidate is drawn as ImageCodeConfirm draws its code and the closest is kept.
    /// </summary>
    [Collection("site")]
    public class BookingTests
    {
        /// <summary>
        /// Desk is the page of the desktop built in the constructor; MailTo is both saved as the
        /// module setting and expected in every mail header.
        /// </summary>
        private const string Desk = "/Bookings/default.aspx", MailTo = "bookings@example.com";
        /// <summary>
        /// Static, so it outlives the per-test instances xUnit creates; it is set only after the
        /// whole setup has passed, so a failed setup is tried again by the next test.
        /// </summary>
        private static bool ready;
        private readonly SiteFixture site;

        public BookingTests(SiteFixture site)
        {
            this.site = site;
            if (ready) return;
            Browser a = site.SignedIn();
            a.Get("/module/list/admin.aspx");
            // Chooses the definition whose option value ends in Booking.xml; the regex takes the
            // first such option on the list page.
            a.Submit("btnImport", Form("ddlDefinions", Regex.Match(a.Html, "value=\"([^\"]*Booking\\.xml)\"").Groups[1].Value));
            a.Get("/desktop/edit/admin.aspx");
            a.Submit("btnSave", Form("txtDesktopName", "Bookings", "txtTitle", "Bookings", "txtOrderIndex", "1", "ddlPath", "default.ascx"));
            // The order matters: Setting and Save pick windows by their index among the desktop's
            // setting links, and later tests use index 2 for the flight window.
            foreach (string action in new[] { "room", "tour", "flight" })
            {
                a.Get(Desk);
                // The postback with the module chosen fills ddlAction with that module's actions
                // before the add is submitted.
                a.PostBack("ddlModule", Form("ddlModule", "Booking"));
                // Takes the value of the option whose text reads booking - room, tour or flight,
                // and adds that window to the center panel.
                a.Submit("btnAdd", Form("ddlAction", Regex.Match(a.Html, "value=\"(\\d+)\">booking - " + action + "<").Groups[1].Value, "ddlPanel", "CenterPanel"));
            }
            // Saving through window 0 is enough for all three windows, as
            // SettingIsTheModulesMailToShownInEveryWindowsScreen shows; a save that succeeds lands
            // back on the desktop.
            Assert.Equal(Desk, new Uri(Save(a, 0, MailTo)).AbsolutePath);
            ready = true;
        }

        /// <summary>Opens the setting screen of the n-th booking window; gives its page.</summary>
        private string Setting(Browser a, int n)
        {
            // Loads the desktop anew and follows the n-th windowsetting link; an n past the last
            // link throws instead of failing an assert.
            return a.Get(Regex.Matches(a.Get(Desk), "href=\"(/module/windowsetting/[^\"]*)\"")[n].Groups[1].Value);
        }

        /// <summary>Opens the setting screen of the n-th booking window and saves mailto; gives the page reached.</summary>
        private string Save(Browser a, int n, string mailTo)
        {
            Setting(a, n);
            // Only txtMailTo is given; a.Url is the address reached after the submit, which
            // callers compare with Desk.
            a.Submit("btnSave", Form("txtMailTo", mailTo));
            return a.Url;
        }

        /// <summary>
        /// Draws in one fixed font, colour and position on a blank bitmap, so two candidates drawn
        /// after the same prefix differ only in their last glyph.
        /// </summary>
        private static Bitmap Draw(string s)
        {
            Bitmap b = new Bitmap(200, 60);
            using (Graphics g = Graphics.FromImage(b))
                g.DrawString(s, new Font("Arial", 18, FontStyle.Bold), Brushes.Crimson, new PointF(20, 10));
            return b;
        }

        /// <summary>Fetches the captcha image in the browser's session and reads its code.</summary>
        private string ReadCode(Browser b)
        {
            // Fetch runs in the browser's session, so the code drawn is the one the server expects
            // from this browser's next submit; CaptchaImageHoldsTheSessionsNewestCode shows that a
            // later fetch replaces it.
            HttpResponseMessage r = b.Fetch("/ImageCodeConfirm.aspx");
            Assert.Equal("image/jpeg", r.Content.Headers.ContentType.MediaType);
            Bitmap img = new Bitmap(r.Content.ReadAsStreamAsync().Result);
            // The size is checked because the pixel loop below indexes every point of a 200 by 60
            // image.
            Assert.Equal(new Size(200, 60), img.Size);
            string code = "";
            // Reads one glyph per pass, four in all, each time drawing the code found so far
            // followed by a candidate, so the candidate falls where the k-th glyph sits.
            for (int k = 0; k < 4; k++)
            {
                long best = long.MaxValue; char pick = '?';
                // Only the 16 hex digits in upper case are tried, so the result is always four
                // such characters.
                foreach (char c in "0123456789ABCDEF")
                {
                    long d = 0;
                    using (Bitmap cand = Draw(code + c))
                        for (int x = 0; x < 200; x++) for (int y = 0; y < 60; y++) d += Math.Abs(cand.GetPixel(x, y).R - img.GetPixel(x, y).R);
                    // Strict less-than keeps the earlier candidate on a tie, so the order of the
                    // alphabet breaks ties.
                    if (d < best) { best = d; pick = c; }
                }
                code += pick;
            }
            return code;
        }

        /// <summary>
        /// A visitor fills the form holding the control "key" and clicks "button", typing the given code or else the
        /// code read from a new image; gives the browser and the new mail.
        /// </summary>
        private Browser Book(string key, string button, Dictionary<string, string> fields, out string[] mails, Browser b = null, string code = null)
        {
            // A null browser means a fresh visitor with a session of its own.
            b = b ?? new Browser(site);
            b.Get(Desk);
            // The rendered name of the key control ends with key, and cutting key off leaves the
            // window's prefix: a name ending in ddlRoom yields everything before ddlRoom.
            // Prefixing every field with it targets this window's form rather than the other two
            // on the desktop.
            string prefix = b.Name(key).Substring(0, b.Name(key).Length - key.Length);
            // Null asks for the image's code, typed in lower case, so the tests that expect a mail
            // need the check to ignore case; an empty string is kept and submitted as given.
            code = code ?? ReadCode(b).ToLower();
            Dictionary<string, string> form = new Dictionary<string, string> { { prefix + "txtCodeConfirm", code } };
            // Fields are added after the code, so a txtCodeConfirm among them replaces the code
            // just read, which the wrong-code tests rely on.
            foreach (KeyValuePair<string, string> p in fields) form[prefix + p.Key] = p.Value;
            // New mails are those past this count, so a submit that mails nothing yields an empty
            // array.
            int before = site.Mails().Length;
            b.Submit(prefix + button, form);
            mails = site.Mails().Skip(before).ToArray();
            return b;
        }

        private void AssertBooked(Browser b, string[] mails, string subject, params string[] values)
        {
            // A successful booking ends on the message page, not on the desktop.
            Assert.Equal("/booking/message/admin.aspx", new Uri(b.Url).AbsolutePath);
            Assert.Single(mails);
            Assert.Contains("To: <" + MailTo + ">", mails[0]);
            Assert.Contains("Subject: " + subject, mails[0]);
            // Each value must appear in the mail and on the page exactly as written, so escaping
            // and line breaks are checked in both.
            foreach (string v in values)
            {
                Assert.Contains(v, mails[0]);
                Assert.Contains(v, b.Html);
            }
        }

        [Fact]
        public void RoomBookingMailsTheFormAndShowsIt()
        {
            // The name holds angle brackets and the information a newline, so the output can be
            // checked for escaping and for a line break.
            Browser b = Book("ddlRoom", "btnSubmit", Form("txtSalutation", "Mr", "txtFullName", "Jo <Doe>", "txtPhone", "555-1", "txtFax", "555-2",
                "txtEmail", "jo@example.com", "txtAddress", "1 Long Road", "txtCity", "Hue", "txtCountry", "Vietnam", "ddlRoom", "Suite",
                "ddlDayAr", "20", "ddlMonthAr", "12", "ddlYearAr", "2026", "txtInfomation", "late\narrival"), out string[] mails);
            AssertBooked(b, mails, "Room booking by", "<td>Mr</td>", "<td>Jo &lt;Doe&gt;</td>", "<td>555-1</td>", "<td>555-2</td>",
                "<td>jo@example.com</td>", "<td>1 Long Road</td>", "<td>Hue</td>", "<td>Vietnam</td>", "<td>Suite</td>", "late<br>arrival");
        }

        [Fact]
        public void TourBookingMailsTheFormAndShowsIt()
        {
            // radGuestType serves as the key control that gives the tour window's prefix.
            Browser b = Book("radGuestType", "btnSubmit", Form("txtGuestName", "Ann", "radGuestType", "Family", "txtCity", "Hoi An",
                "txtCountry", "Vietnam", "txtEmail", "ann@example.com", "txtAdult", "2", "txtChild", "3", "txtDetail", "Two days"), out string[] mails);
            AssertBooked(b, mails, "Tour booking at", "<td>Ann</td>", "<td>Family</td>", "<td>Hoi An</td>", "<td>Vietnam</td>",
                "<td>ann@example.com</td>", "<td>2</td>", "<td>3</td>", "<td>Two days</td>");
        }

        [Fact]
        public void FlightBookingMailsTheFormAndShowsIt()
        {
            // The flight window's key control is its own button.
            Browser b = Book("btnBook", "btnBook", Form("ddlFrom", "Hue", "ddlTo", "Vinh", "txtDeparture", "20/12/2026",
                "txtReturn", "24/12/2026", "ddlTravelers", "3"), out string[] mails);
            AssertBooked(b, mails, "Flight booking by", "<td>Hue</td>", "<td>Vinh</td>", "<td>20/12/2026</td>",
                "<td>24/12/2026</td>", "<td>3</td>");
        }

        [Fact]
        public void TourBookingTakesTheCodeOfALoadedImageOnlyOnce()
        {
            Dictionary<string, string> tour = Form("txtGuestName", "Ann", "txtEmail", "ann@example.com", "txtDetail", "Two days");
            // An empty code, not null, so no image is read and the check fails.
            Browser b = Book("radGuestType", "btnSubmit", tour, out string[] mails, null, "");
            Assert.Contains("The text you have enter is not corrected!", b.Html);
            Assert.Empty(mails);
            // Reading the image here, in the same browser, sets the code the next submit must
            // carry; it is typed as read, in upper case.
            string code = ReadCode(b);
            Book("radGuestType", "btnSubmit", tour, out mails, b, code);
            Assert.Single(mails);
            // The same code a second time is refused, so a code is good for one booking only.
            Book("radGuestType", "btnSubmit", tour, out mails, b, code);
            Assert.Contains("The text you have enter is not corrected!", b.Html);
            Assert.Empty(mails);
        }

        [Fact]
        public void FlightBookingWhoseMailFailsShowsTheFailureOnTheForm()
        {
            Browser a = site.SignedIn();
            // mailto is module-wide, so an address that is not valid, saved through window 2,
            // stops mailing from all three windows until the finally block sets it back through
            // window 0.
            Save(a, 2, "nobody");
            try
            {
                // No fields are overridden; the failure shows at the start of the page, the
                // browser stays on the desktop and no mail is captured.
                Browser b = Book("btnBook", "btnBook", Form(), out string[] mails);
                Assert.Equal(Desk, new Uri(b.Url).AbsolutePath);
                Assert.StartsWith("Invalid e-mail address: 'nobody'.", b.Html);
                Assert.Empty(mails);
            }
            finally { Save(a, 0, MailTo); }
        }

        [Fact]
        public void SettingIsTheModulesMailToShownInEveryWindowsScreen()
        {
            Browser a = site.SignedIn();
            // Clearing first means the value seen afterwards can only come from the save through
            // window 1.
            Save(a, 1, "");
            Assert.Equal(Desk, new Uri(Save(a, 1, "desk@example.com")).AbsolutePath);
            Assert.Matches("value=\"desk@example.com\"[^>]*txtMailTo", Setting(a, 2));
            Save(a, 0, MailTo);
        }

        [Fact]
        public void AnotherModulesWindowKeepsItsOwnMailTo()
        {
            Browser a = site.SignedIn();
            // Builds by SQL a second module whose room action uses the booking setting control,
            // with a window on desktop 0.
            a.Sql("INSERT INTO SYS_Module (ModuleID, Name) VALUES ('other', 'Other')");
            a.Sql("INSERT INTO SYS_Domain (Keyword, ModuleID) VALUES ('other', 'other')");
            a.Sql("INSERT INTO SYS_Action (Keyword, DomainID, SettingPath, IsView) SELECT 'room', ID, '/Desktops/Booking/booking_setting.ascx', 1 FROM SYS_Domain WHERE Keyword = 'other'");
            a.Sql("INSERT INTO SYS_Window (DesktopID, PanelSide, ActionID, OrderIndex, UseFrame) SELECT 0, 'CenterPanel', MAX(ID), 1, 0 FROM SYS_Action");
            // The last two comma-separated items of the answer are taken as the new window's ID
            // and its action ID, which make up that window's setting address.
            string[] ids = a.Sql("SELECT MAX(ID), MAX(ActionID) FROM SYS_Window").Split(',');
            string other = "/module/windowsetting/" + ids[ids.Length - 2] + "/" + ids[ids.Length - 1] + "/admin.aspx";
            a.Get(other);
            a.Submit("btnSave", Form("txtMailTo", "other@example.com"));
            // The booking windows keep MailTo after the other module's save and the other window
            // keeps its own address, so the setting is kept per module.
            Assert.Matches("value=\"" + MailTo + "\"[^>]*txtMailTo", Setting(a, 0));
            Assert.Matches("value=\"other@example.com\"[^>]*txtMailTo", a.Get(other));
        }

        [Fact]
        public void CaptchaImageHoldsTheSessionsNewestCode()
        {
            Browser b = new Browser(site);
            string old = ReadCode(b);
            // Book reads a new image because no code is passed, then the field replaces that code
            // with the older one, which is refused: only the newest image's code counts.
            Book("btnBook", "btnBook", Form("txtCodeConfirm", old), out string[] mails, b);
            Assert.Contains("The text you have enter is not corrected!", b.Html);
            Assert.Empty(mails);
        }

        [Fact]
        public void WrongCodeBlankFieldOrImpossibleDateShowsMessageAndMailsNothing()
        {
            string jo = "Jo", at = "jo@example.com";
            // Each form carries one fault and is paired by index with its message: a code outside
            // the hex alphabet ReadCode reads, a blank email, an empty name, day 31 of month 2 for
            // arrival, and day 31 of month 4 for departure.
            Dictionary<string, string>[] forms = { Form("txtFullName", jo, "txtEmail", at, "txtCodeConfirm", "XXXX"), Form("txtFullName", jo, "txtEmail", " "),
                Form("txtFullName", "", "txtEmail", at), Form("txtFullName", jo, "txtEmail", at, "ddlDayAr", "31", "ddlMonthAr", "2"),
                Form("txtFullName", jo, "txtEmail", at, "ddlDayDep", "31", "ddlMonthDep", "4") };
            string[] messages = { "The text you have enter is not corrected!", "Email canot leave blank!", "Full Name canot leave blank!",
                "Arrived date is not corrected", "Departed date is not corrected" };
            string[] mails;
            for (int i = 0; i < forms.Length; i++)
            {
                // Every form is sent from a fresh browser and must show its message and mail
                // nothing.
                Assert.Contains(messages[i], Book("ddlRoom", "btnSubmit", forms[i], out mails).Html);
                Assert.Empty(mails);
            }
            // The tour form without detail and the flight form with a blank departure have
            // messages of their own.
            Assert.Contains("Detail canot leave blank!", Book("radGuestType", "btnSubmit", Form("txtGuestName", "Ann", "txtEmail", "a@b.c"), out mails).Html);
            Assert.Empty(mails);
            Assert.Contains("Departure canot leave blank!", Book("btnBook", "btnBook", Form("txtDeparture", " "), out mails).Html);
            Assert.Empty(mails);
        }
    }
}
