/*
 * Registers a new user. validating reports the first problem in lblMessage. The click handler then
 * refuses a name that is already taken, stores the user with a hashed password, signs them in with
 * a session cookie and redirects home.
 */
using System;
using System.Web.Security;
using System.Web.UI.WebControls;
using cylaria.Core;

namespace cylaria.Authentication
{
	public class user_register : System.Web.UI.UserControl
	{
		protected TextBox txtUserName;
		protected TextBox txtPassword;
		protected TextBox txtConfirm;
		protected TextBox txtEmail;
		protected TextBox txtFullName;
		protected Button btnRegister;
		protected Label lblMessage;

		protected override void OnInit(EventArgs e)
		{
			this.btnRegister.Click += new EventHandler(this.btnRegister_Click);
			base.OnInit(e);
		}

		private bool validating()
		{
			// The trimmed name must be non-empty and pass validate_key; the same trimmed value is
			// later looked up and stored.
			if (txtUserName.Text.Trim() == "" || !CommonFunction.validate_key(txtUserName.Text.Trim()))
			{
				lblMessage.Text = "User name is not valid: use only a..z 0..9 _ -";
				return false;
			}
			// The password is not trimmed, matching login, which hashes the typed text as it is.
			if (txtPassword.Text == "" || txtPassword.Text != txtConfirm.Text)
			{
				lblMessage.Text = "Passwords do not match.";
				return false;
			}
			if (!CommonFunction.validate_email(txtEmail.Text.Trim()))
			{
				lblMessage.Text = "E-mail is not valid.";
				return false;
			}
			return true;
		}

		private void btnRegister_Click(object sender, EventArgs e)
		{
			if (!validating()) return;
			UserDB db = new UserDB();
			if (db.Load(txtUserName.Text.Trim()) != null)
			{
				lblMessage.Text = "This user name is taken.";
				return;
			}
			User user = new User();
			user.UserName = txtUserName.Text.Trim();
			user.Password = Authenticate.HashPassword(txtPassword.Text);
			user.Email = txtEmail.Text.Trim();
			user.Fullname = txtFullName.Text.Trim();
			// IsSuperAdmin and SiteAdmin keep User's defaults, false and empty, so a
			// self-registered user has no admin rights.
			user.RegistedDate = DateTime.Now;
			db.Insert(user);
			FormsAuthentication.SetAuthCookie(user.UserName, false);
			Response.Redirect(UrlProvider.HomeUrl);
		}
	}
}
