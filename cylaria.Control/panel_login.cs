/*
 * Points the register and login links at the user domain's register and login admin URLs.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using cylaria.Core;

namespace cylaria.Control
{
    public class panel_login : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.HyperLink lnkRegister;
        protected System.Web.UI.WebControls.HyperLink lnkLogin;

        protected override void OnInit(EventArgs e)
        {
            this.Load += new System.EventHandler(this.panel_login_Load);
            base.OnInit(e);
        }

        private void panel_login_Load(object sender, EventArgs e)
        {
            // NavigateUrl is set only on the first request; the hyperlinks keep it in view state
            // across postbacks.
            if (!Page.IsPostBack)
            {
                lnkRegister.NavigateUrl = UrlProvider.AdminUrl("user", "register");
                lnkLogin.NavigateUrl = UrlProvider.AdminUrl("user", "login"); 
            }
        }
    }
}
