/*
 * Shows the signed-in user's own details. A visitor is instead redirected to the URL that
 * UrlProvider.AdminUrl builds for user and login, before any label is filled.
 */
using System;
using System.Web.UI.WebControls;
using cylaria.Core;

namespace cylaria.Authentication
{
	public class user_private : System.Web.UI.UserControl
	{
		protected Label lblUserName;
		protected Label lblFullname;
		protected Label lblEmail;
		protected Label lblRegistedDate;

		protected override void OnInit(EventArgs e)
		{
			this.Load += new EventHandler(this.user_private_Load);
			base.OnInit(e);
		}

		private void user_private_Load(object sender, EventArgs e)
		{
			User user = Authenticate.CurrentUser;
			if (user == null)
			{
				Response.Redirect(UrlProvider.AdminUrl("user", "login"));
				return;
			}
			lblUserName.Text = user.UserName;
			lblFullname.Text = user.Fullname;
			lblEmail.Text = user.Email;
			// DateTime.ToString() formats with the server's current culture.
			lblRegistedDate.Text = user.RegistedDate.ToString();
		}
	}
}
