/*
 * Signs out as soon as the control loads, with no button: the forms sign-in cookie is cleared and
 * the browser is redirected home.
 */
using System;
using System.Web.Security;
using cylaria.Core;

namespace cylaria.Authentication
{
	public class user_logout : System.Web.UI.UserControl
	{
		protected override void OnInit(EventArgs e)
		{
			this.Load += new EventHandler(this.user_logout_Load);
			base.OnInit(e);
		}

		private void user_logout_Load(object sender, EventArgs e)
		{
			FormsAuthentication.SignOut();
			Response.Redirect(UrlProvider.HomeUrl);
		}
	}
}
