/*
 * Shows the user list to a super admin only: anyone else is redirected home on Load before the
 * grid is bound, so LoadList runs only for admins.
 */
using System;
using System.Web.UI.WebControls;
using cylaria.Core;

namespace cylaria.Authentication
{
	public class user_list : System.Web.UI.UserControl
	{
		protected DataGrid dgUsers;

		protected override void OnInit(EventArgs e)
		{
			this.Load += new EventHandler(this.user_list_Load);
			base.OnInit(e);
		}

		private void user_list_Load(object sender, EventArgs e)
		{
			if (!Authenticate.IsAdmin)
			{
				Response.Redirect(UrlProvider.HomeUrl);
				return;
			}
			dgUsers.DataSource = new UserDB().LoadList();
			dgUsers.DataBind();
		}
	}
}
