/*
 * Collects a tour request (guest name and type, location, email addresses, adult and child counts,
 * details) and mails it to the module's "mailto" address. Nothing is prefilled. On submit,
 * validating checks email, details, guest name and the one-time session code in that order. Only
 * if all pass is tour.htm filled, mailed, stored in Session["msg"] and the browser redirected to
 * the message view.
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
    public class booking_tour : Window
    {
        protected Label lblMessage;
        protected TextBox txtGuestName;
        protected RadioButtonList radGuestType;
        protected TextBox txtCity;
        protected TextBox txtCountry;
        protected TextBox txtEmail;
        protected TextBox txtAlternateEmail;
        protected TextBox txtAdult;
        protected TextBox txtChild;
        protected TextBox txtDetail;
        protected TextBox txtCodeConfirm;
        protected Button btnSubmit;

        /// <summary>
        /// Nothing is set up, so the fields start as the markup defines them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
        private bool validating() {
            // Only the first failing check is reported, so this order decides which message
            // appears when several fields are empty.
            if (txtEmail.Text.Trim() == "") {
                this.lblMessage .Text = "Email canot leave blank!";
                return false;
            }
            if(txtDetail .Text.Trim() =="")
            {
                this.lblMessage.Text = "Detail canot leave blank!";
                return false; 
            }

            if (txtGuestName.Text.Trim() == "")
            {
                this.lblMessage.Text = "Guest Name canot leave blank!";
                return false;
            }
            // A blank field returns before this point, leaving the stored code unused; only
            // reaching here removes it.
            string code = Convert.ToString(Session["CODECONFIRM"]);
            Session.Remove("CODECONFIRM");
            if (code == "" || code != txtCodeConfirm.Text.ToUpper())
            {
                this.lblMessage.Text = "The text you have enter is not corrected! Please try again.";
                return false;
            }
            return true ;
        }
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            try
            {
                bool valid = validating();
                if (!valid) return;
                lblMessage.Text = "";
                string mailTo = GetModuleSetting("mailto");
                if (mailTo != "")
                {
                    string contents = CommonFunction.ReadFile(Server.MapPath(ResolveUrl("~/desktops/booking/tour.htm")));
                    string detail =CommonFunction.ToHtmlContent(this.txtDetail.Text.Trim());
                    contents = contents.Replace("[[GUESTNAME]]", HttpUtility.HtmlEncode(this.txtGuestName.Text.Trim()));
                    contents = contents.Replace("[[EMAIL]]", HttpUtility.HtmlEncode(this.txtEmail.Text.Trim()));
                    // SelectedValue is an empty string when no guest type is chosen, so the
                    // placeholder is replaced with nothing.
                    contents = contents.Replace("[[GUESTTYPE]]", HttpUtility.HtmlEncode(this.radGuestType.SelectedValue));
                    contents = contents.Replace("[[COUNTRY]]", HttpUtility.HtmlEncode(this.txtCountry.Text.Trim()));
                    contents = contents.Replace("[[CITY]]", HttpUtility.HtmlEncode(this.txtCity.Text.Trim()));
                    // The adult and child counts are free text; they are encoded but never parsed
                    // as numbers.
                    contents = contents.Replace("[[CHILD]]", HttpUtility.HtmlEncode(this.txtChild.Text.Trim()));
                    contents = contents.Replace("[[ADULT]]", HttpUtility.HtmlEncode(this.txtAdult.Text.Trim()));
                    contents = contents.Replace("[[MESSAGE]]", detail);
                    
                    // A send failure goes to the outer catch, which writes the error and skips
                    // storing the message and the redirect.
                    CommonFunction.SendMail(mailTo, "Tour booking at " + PortalUtils.SiteName, contents);
                    Session["msg"] = contents;
                    Response.Redirect(UrlProvider.AdminUrl("booking", "message"));
                }                
            }
            catch (Exception ex)
            { Response.Write(ex.Message); }
        }
    }

}
