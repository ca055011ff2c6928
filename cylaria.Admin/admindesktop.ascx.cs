/*
 * Admin host control. After sending non-admins to the home URL, it loads the user control named
 * "adm_" plus the action query value, which defaults to adm_functions.ascx. It then adds that
 * control to the placeholder.
 */
using System;

using cylaria.Core;
using cylaria.Authentication;

namespace cylaria.Admin
{
	/// <summary>
	///		Summary description for desktop.
	/// </summary>
	public class admindesktop : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.PlaceHolder placePortlet;

		protected override void OnInit(EventArgs e) {
			this.Load +=new EventHandler(this.Page_Load);
			base.OnInit(e);
		}

		private void Page_Load(object sender, EventArgs e)
		{
			try
			{
                Authenticate aut = new Authenticate();
			    if (!Authenticate.IsAdmin) Response.Redirect(UrlProvider.HomeUrl);
			
                // Determine which module admin to view
                string module = "adm";				
                string action = "functions";
                if (Request["action"] != null) action = Request["action"];
                // For example, action=log loads adm_log.ascx. A name with no matching control file
                // makes LoadControl throw, and that message is written to the response.
                System.Web.UI.UserControl portlet = (System.Web.UI.UserControl)this.LoadControl(module + "_" + action + ".ascx");
				this.placePortlet.Controls.Add(portlet);
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}		
	}
}
