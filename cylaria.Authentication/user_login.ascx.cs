/*
 * Signs a user in. The typed name is trimmed and looked up, and the typed password is hashed the
 * same way registration stores it and compared. On a match, a non-persistent forms cookie is set
 * and the browser goes home. An unknown name and a wrong password get the same message.
 */
using System;
using System.Web.Security;
using System.Web.UI.WebControls;
using cylaria.Core;

namespace cylaria.Authentication
{
	public class user_login : System.Web.UI.UserControl
	{
		protected TextBox txtUserName;
		protected TextBox txtPassword;
		protected Button btnLogin;
		protected Label lblMessage;

		protected override void OnInit(EventArgs e)
		{
			this.btnLogin.Click += new EventHandler(this.btnLogin_Click);
			base.OnInit(e);
		}

		private void btnLogin_Click(object sender, EventArgs e)
		{
			User user = new UserDB().Load(txtUserName.Text.Trim());
			if (user == null || user.Password != Authenticate.HashPassword(txtPassword.Text))
			{
				lblMessage.Text = "Wrong user name or password.";
				return;
			}
			FormsAuthentication.SetAuthCookie(user.UserName, false);
			Response.Redirect(UrlProvider.HomeUrl);
		}
	}
}
