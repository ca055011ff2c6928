/*
 * Shows the filled booking template that the flight, room and tour controls leave in
 * Session["msg"] before redirecting here, and leaves the label unchanged when nothing is stored.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Booking
{
    public class booking_message : System.Web.UI.UserControl
    {
        protected Label lblInfo;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["msg"] != null)
                lblInfo.Text = Session["msg"].ToString();
        }
    }
}
