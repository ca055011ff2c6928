/*
 * Collects a flight request (origin, destination, departure and return text, number of travelers)
 * and mails it to the address stored in the module's "mailto" setting. On the first request
 * Page_Load fills both city lists in the same order and the travelers list, then prefills the
 * dates. A click on Book runs validating, which checks the departure field and the one-time
 * confirmation code held in Session["CODECONFIRM"]. Only if both pass is the flight.htm template
 * filled with HTML-encoded values, mailed, stored in Session["msg"] and the browser redirected to
 * the booking message view.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using cylaria.Core;

namespace Booking
{
    public class booking_flight : Window
    {
        protected Label lblMessage;
        protected DropDownList ddlFrom;
        protected DropDownList ddlTo;
        protected TextBox txtDeparture;
        protected TextBox txtReturn;
        protected DropDownList ddlTravelers;
        protected TextBox txtCodeConfirm;
        protected Button btnBook;

        /// <summary>
        /// Each city is added as both text and value to both lists, so origin and destination offer
        /// the same choices at the same indexes.
        /// </summary>
        private void AddItem(String city)
        {
            ddlFrom.Items.Add(new ListItem(city, city));
            ddlTo.Items.Add(new ListItem(city, city));
        }
        private void BindDropdown()
        {
            AddItem("Sai Gon");
            AddItem("Ha Noi");
            AddItem("Da Nang");
            AddItem("Buon Me Thuot");
            AddItem("Da Lat");
            AddItem("Dien Bien Phu");
            AddItem("Hai Phong");
            AddItem("Hue");
            AddItem("Nha Trang");
            AddItem("Pleiku");
            AddItem("Phu Quoc");
            AddItem("Quy Nhon");
            AddItem("Tam Ky");
            AddItem("Vinh");
            AddItem("Tuy Hoa");

            // The exclusive bound of 10 gives traveler counts 1 through 9.
            for (int i = 1; i < 10; i++)
                ddlTravelers.Items.Add(new ListItem(i.ToString(),i.ToString()));
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Binding only on the first request keeps postbacks from appending the cities
                // again and from resetting the user's choices to the defaults below.
                if (!Page.IsPostBack)
                {
                    BindDropdown();
                    // Index 1 is the second city added, so the default destination differs from
                    // the default origin at index 0.
                    ddlTo.SelectedIndex = 1;
                    DateTime current = DateTime.Now;
                    txtDeparture.Text = current.ToString("dd/MM/yyy");
                    // The return date defaults to one day after the departure date.
                    current = current.AddDays(1);
                    txtReturn.Text = current.ToString("dd/MM/yyy");
                }
            }
            catch (Exception ex)
            { this.lblMessage.Text = ex.Message; }
        }
        private bool validating() {
           
            // Only a blank departure is rejected, and neither date's text is parsed here, so any
            // non-blank text passes.
            if (txtDeparture.Text.Trim() == "")
            {
                this.lblMessage.Text = "Departure canot leave blank!";
                return  false;

            }
            // Convert.ToString turns a missing session entry into an empty string, so an absent
            // code always fails the comparison below.
            string code = Convert.ToString(Session["CODECONFIRM"]);
            // The code is removed before the comparison, so each stored code allows one attempt
            // and a wrong entry needs a new code.
            Session.Remove("CODECONFIRM");
            // The typed text is upper-cased before comparing, so the letter case the user types
            // does not matter.
            if (code == "" || code != txtCodeConfirm.Text.ToUpper())
            {
                this.lblMessage.Text = "The text you have enter is not corrected! Please try again.";
                return false;
            }
            return true;
        }
        protected void btnBook_Click(object sender, EventArgs e)
        {
            try
            {
                bool valid = validating();
                if (!valid) return;
                // With an empty mailto setting the click does nothing further: no mail is sent, no
                // message is stored and there is no redirect.
                string mailTo = GetModuleSetting("mailto");
                if (mailTo != "")
                {
                    string contents = CommonFunction.ReadFile(Server.MapPath(ResolveUrl("~/desktops/booking/flight.htm")));
                    // Each value is HTML-encoded because it is placed into an HTML template that
                    // is later shown in the message label.
                    contents = contents.Replace("[[DEP]]", HttpUtility.HtmlEncode(this.txtDeparture.Text.Trim()));
                    contents = contents.Replace("[[RET]]", HttpUtility.HtmlEncode(this.txtReturn.Text.Trim()));
                    contents = contents.Replace("[[FROM]]", HttpUtility.HtmlEncode(this.ddlFrom.SelectedValue));
                    contents = contents.Replace("[[TO]]", HttpUtility.HtmlEncode(this.ddlTo.SelectedValue));
                    contents = contents.Replace("[[TRAVELERS]]", HttpUtility.HtmlEncode(this.ddlTravelers .SelectedValue));
                    // A failed send writes the error to the response and returns before the
                    // message is stored and before the redirect.
                    try
                    {
                        CommonFunction.SendMail(mailTo, "Flight booking by " + PortalUtils.SiteName, contents);
                    }
                    catch (Exception ex) { Response.Write(ex.Message); return; }
                    // Session["msg"] carries the filled template to booking_message, which shows
                    // it after the redirect.
                    Session["msg"] = contents;

                    Response.Redirect(UrlProvider.AdminUrl("booking", "message"));
                }               
            }
            catch (Exception ex) { Response.Write(ex.Message); }
        }
    }

}
