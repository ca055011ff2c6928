/*
 * Edits the module's "mailto" setting, which the flight, room and tour controls read to decide
 * where bookings are mailed. On the first request the stored value is shown; Save trims and stores
 * the text, then reuses the Cancel handler to redirect to the window's desktop page. Storing an
 * empty value makes the booking controls skip mailing.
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
    public class booking_setting : WindowSetting
    {
        protected TextBox txtMailTo;
        protected Button btnSave;
        protected Button btnCancel;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Loading only on the first request keeps the user's edit on postback, so Save
                // stores what was typed.
                if (!Page.IsPostBack)
                {
                    string mailTo = GetModuleSetting("mailto");
                    this.txtMailTo .Text = mailTo;
                }
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                SaveModuleSetting("mailto", this.txtMailTo.Text.Trim());
                // The handler is called directly with a null sender, only to share its redirect.
                this.btnCancel_Click(null, new EventArgs());
            }
            catch (Exception ex)
            { Response.Write(ex.Message); }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            string url = this.WindowDesktopUrl();
            Response.Redirect(url);
        }
    }

}
