/*
 * Signs the user out of forms authentication. It then sends the browser back to the referrer's
 * path and query, or to the site root when no referrer was sent.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace cylaria.Control
{
    public class vsLogout : System.Web.UI.Page
    {
        protected override void OnInit(EventArgs e)
        {
            this.Load += new EventHandler(vsLogout_Load);
            base.OnInit(e);
        }

        private void vsLogout_Load(object sender, EventArgs e)
        {
            // SignOut removes the forms authentication ticket before the redirect, so the next
            // request arrives unauthenticated.
            FormsAuthentication.SignOut();
            if (Request.UrlReferrer != null)
                Response.Redirect(Request.UrlReferrer.PathAndQuery);
            else
                Response.Redirect("/");
        }
    }
}
