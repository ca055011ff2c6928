/*
 * For a signed-in user, links to the user logout page and shows the current user's name as a link
 * to the user's private-information page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using cylaria.Core;
using cylaria.Authentication;

namespace cylaria.Control
{
    public class panel_logout : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.HyperLink lnkLogOut;
        protected System.Web.UI.WebControls.HyperLink lnkPrivateInfo;

        protected override void OnInit(EventArgs e)
        {
            this.Load += new System.EventHandler(this.panel_logout_Load);
            base.OnInit(e);
        }

        private void panel_logout_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                try
                {
                    // For an anonymous request nothing is set, and both links keep their markup
                    // values.
                    if (Request.IsAuthenticated)
                    {
                        lnkLogOut.NavigateUrl = UrlProvider.AdminUrl("user", "logout");
                        lnkPrivateInfo.Text = Authenticate.CurrentUser.UserName;
                        lnkPrivateInfo.NavigateUrl = UrlProvider.AdminUrl("user", "private");
                    }
                }
                catch (Exception ex)
                {
                    // A failure, such as in the current-user lookup, is written into the response
                    // as text.
                    Response.Write(ex.Message);
                }
            }
        }

    }
}
