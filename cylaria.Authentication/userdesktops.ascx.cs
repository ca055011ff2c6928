/*
 * Picks a user screen from the action query value, defaulting to login, and loads
 * user_<action>.ascx into placePortlet. Any failure, such as a missing control, is written to the
 * response as its message.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using cylaria.Core;

namespace cylaria.Authentication
{
	/// <summary>
	/// The user screens: loads user_&lt;action&gt;.ascx beside it for the action in the query.
	/// </summary>
	public class userdesktops : System.Web.UI.UserControl
	{
		protected PlaceHolder placePortlet;

		protected override void OnInit(EventArgs e)
		{
			this.Load += new EventHandler(this.Page_Load);
			base.OnInit(e);
		}

		private void Page_Load(object sender, EventArgs e)
		{
			try
			{
				string action = "login";
				if (Request["action"] != null) action = Request["action"];
				// Refusing separators, colons and dots keeps the built path a single file name in
				// this folder that ends in .ascx.
				if (action.IndexOfAny(new char[] { '/', '\\', ':', '.' }) >= 0)
				{
					Response.Write("Invalid action");
					return;
				}
				UserControl uc = (UserControl)this.LoadControl("user_" + action + ".ascx");
				this.placePortlet.Controls.Add(uc);
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}
	}
}
