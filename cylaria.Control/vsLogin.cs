/*
 * Redirects every request to the user domain's login admin URL.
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
    public class vsLogin : System.Web.UI.Page
    {
        protected override void OnInit(EventArgs e)
        {
            this.Load += new System.EventHandler(this.vsLogin_Load);
            base.OnInit(e);
        }

        private void vsLogin_Load(object sender, EventArgs e)
        {
            string url = UrlProvider.AdminUrl("user", "login");
            // Response.Redirect ends the response, so nothing after it runs.
            Response.Redirect(url);
        }
    }
}
