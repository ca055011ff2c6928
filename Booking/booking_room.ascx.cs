/*
 * Collects a room request made of guest contact details, a room choice, and arrival and departure
 * dates picked from separate day, month and year lists, then mails it to the module's "mailto"
 * address. On the first request assignvalue fills the date lists and selects today for arrival and
 * tomorrow for departure. On submit, validating checks email, name, both dates and the session
 * confirmation code, stopping at the first failure. Only then is room.htm filled, mailed, stored
 * in Session["msg"] and the browser redirected to the message view.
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
    public class booking_room : Window
    {
        protected Label lblMessage;
        protected TextBox txtSalutation;
        protected TextBox txtFullName;
        protected TextBox txtPhone;
        protected TextBox txtFax;
        protected TextBox txtEmail;
        protected TextBox txtAddress;
        protected TextBox txtCity;
        protected TextBox txtCountry;
        protected DropDownList ddlRoom;
        protected DropDownList ddlMonthAr;
        protected DropDownList ddlDayAr;
        protected DropDownList ddlYearAr;
        protected DropDownList ddlMonthDep;
        protected DropDownList ddlDayDep;
        protected DropDownList ddlYearDep;
        protected TextBox txtInfomation;
        protected TextBox txtCodeConfirm;
        protected Button btnSubmit;

        private void assignvalue()
        {
            // Each day list holds 1 to 31 whatever the month, so combinations such as 31 with
            // month 2 can be chosen and are rejected later by valid_date.
            for (int i = 1; i < 32; i++)
            {
                ddlDayAr.Items.Add(new ListItem(i.ToString(), i.ToString()));
                ddlDayDep.Items.Add(new ListItem(i.ToString(), i.ToString()));
            }
            for (int i = 1; i < 13; i++)
            {
                ddlMonthAr.Items.Add(new ListItem(i.ToString(), i.ToString()));
                ddlMonthDep.Items.Add(new ListItem(i.ToString(), i.ToString()));
            }
            // The upper bound is exclusive and is the larger of 2031 and next year plus one. In
            // 2024 this lists 1970 to 2030; in 2030 the bound is 2032, which lists up to 2031.
            // This year and next year are therefore always present.
            for (int i = 1970; i < Math.Max(2031, DateTime.Now.Year + 2); i++)
            {
                ddlYearAr.Items.Add(new ListItem(i.ToString(), i.ToString()));
                ddlYearDep.Items.Add(new ListItem(i.ToString(), i.ToString()));
            }
            DateTime current = DateTime.Now;
            // SelectedValue matches item values, and those are unpadded numbers just like
            // Day.ToString, so today's day is found.
            ddlDayAr.SelectedValue = current.Day.ToString();
            ddlMonthAr.SelectedValue = current.Month.ToString();
            ddlYearAr.SelectedValue = current.Year.ToString();
            // AddDays rolls over months and years, so 31 December gives 1 January of next year, a
            // year the year list always contains.
            current = current.AddDays(1);
            ddlDayDep.SelectedValue = current.Day.ToString();
            ddlMonthDep.SelectedValue = current.Month.ToString();
            ddlYearDep.SelectedValue = current.Year.ToString();
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                assignvalue();
            }
        }
        /// <summary>
        /// Builds a DateTime from the three parts and returns false when the constructor rejects an
        /// impossible date such as 30 February. The parsing sits outside the try, so a non-numeric
        /// part throws up to btnSubmit_Click's handler instead of returning false.
        /// </summary>
        private bool valid_date(string day, string mon, string year)
        {
            
                int d = Convert.ToInt32(day);
                int m = Convert.ToInt32(mon);
                int y = Convert.ToInt32(year);
                try
                {
                    DateTime dt = new DateTime(y, m, d);

                }
                catch {
                    return false;
                }
               return true;
            
          
        }
        private bool validating()
        { 
            // The email and name failures are written with Response.Write, while the date and code
            // failures go to lblMessage.
            if(txtEmail.Text.Trim()=="")
            {
                Response.Write("Email canot leave blank!");
                return false;
            }
            if(txtFullName .Text.Trim() =="")
            {
                 Response.Write("Full Name canot leave blank!");
                return false;
            }
            // Each date is only checked to exist; the two dates are not compared with each other.
            bool valid = valid_date(ddlDayAr.SelectedValue, ddlMonthAr.SelectedValue, ddlYearAr.SelectedValue);
            if (!valid)
            {
                this.lblMessage.Text = "Arrived date is not corrected";
                return false;
            }
            valid = valid_date(ddlDayDep.SelectedValue, ddlMonthDep.SelectedValue, ddlYearDep.SelectedValue);
            if (!valid)
            {
                this.lblMessage.Text = "Departed date is not corrected";
                return false;
            }

            // Because the earlier checks return first, a failed field check leaves the stored code
            // in place, and only reaching this point consumes it.
            string code = Convert.ToString(Session["CODECONFIRM"]);
            Session.Remove("CODECONFIRM");
            if (code == "" || code != txtCodeConfirm.Text.ToUpper())
            {
                this.lblMessage.Text = "The text you have enter is not corrected! Please try again.";
                return false;
            }
            return true;
        }
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            try
            {
                bool valid = validating();
                if (!valid) return;
                // Clears any earlier error text before the mail is built.
                lblMessage.Text = "";
                string mailTo = GetModuleSetting("mailto");
                if (mailTo != "")
                {
                    string contents = CommonFunction.ReadFile(Server.MapPath(ResolveUrl("~/desktops/booking/room.htm")));
                    // The free-text information goes through CommonFunction.ToHtmlContent, not
                    // HtmlEncode, before it replaces [[MESSAGE]].
                    string detail = CommonFunction.ToHtmlContent(this.txtInfomation.Text.Trim());
                    contents = contents.Replace("[[ADDRESS]]", HttpUtility.HtmlEncode(this.txtAddress.Text.Trim()));
                    contents = contents.Replace("[[CITY]]", HttpUtility.HtmlEncode(this.txtCity.Text.Trim()));
                    contents = contents.Replace("[[ROOM]]", HttpUtility.HtmlEncode(this.ddlRoom.SelectedValue));
                    contents = contents.Replace("[[COUNTRY]]", HttpUtility.HtmlEncode(this.txtCountry.Text.Trim()));
                    contents = contents.Replace("[[EMAIL]]", HttpUtility.HtmlEncode(this.txtEmail.Text.Trim()));
                    contents = contents.Replace("[[FAX]]", HttpUtility.HtmlEncode(this.txtFax.Text.Trim()));
                    contents = contents.Replace("[[NAME]]", HttpUtility.HtmlEncode(this.txtFullName.Text.Trim()));
                    contents = contents.Replace("[[PHONE]]", HttpUtility.HtmlEncode(this.txtPhone.Text.Trim()));
                    // Replace is exact and case-sensitive, so each token here must match its
                    // spelling in room.htm character for character.
                    contents = contents.Replace("[[SALUTAION]]", HttpUtility.HtmlEncode(this.txtSalutation.Text.Trim()));
                    contents = contents.Replace("[[MESSAGE]]", detail);                   
                    // Unlike the flight control, a send failure here reaches the outer catch,
                    // which skips storing the message and the redirect.
                    CommonFunction.SendMail(mailTo, "Room booking by " + PortalUtils.SiteName, contents);

                    Session["msg"] = contents;
                    Response.Redirect(UrlProvider.AdminUrl("booking", "message"));
                }                
            }
            catch (Exception ex)
            { Response.Write(ex.Message); }
        }
    }

}
