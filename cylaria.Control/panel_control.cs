/*
 * Shows either the login panel or the logout panel, depending on whether the current thread
 * principal is authenticated.
 */
using System;
using cylaria.Core;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace cylaria.Control
{
    public class panel_control : System.Web.UI.UserControl
    {
        protected panel_login vslogin;
        protected panel_logout vslogout;

        protected override void OnInit(EventArgs e)
        {
            this.Load += new System.EventHandler(this.panel_control_Load);
            base.OnInit(e);
        }

        private void panel_control_Load(object sender, EventArgs e)
        {
            // Visibility is chosen on the first request only; postbacks change nothing here.
            if (!Page.IsPostBack)
            {
                if (System.Threading.Thread.CurrentPrincipal.Identity.IsAuthenticated)
                {
                    vslogin.Visible = false;
                    vslogout.Visible = true;
                }
                else
                {
                    vslogin.Visible = true;
                    vslogout.Visible = false;
                }
            }
        }
    }
}
