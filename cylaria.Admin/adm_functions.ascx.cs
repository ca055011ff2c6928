/*
 * Admin menu control that, on first load, fills its hyperlinks with admin URLs built by
 * UrlProvider.AdminUrl from a section and action pair, and shows the caller's host address. A
 * button resets the shared DataCache and confirms with an alert script. Exceptions in either
 * handler are written into the response rather than rethrown.
 */
using System;

using cylaria.Core;
using cylaria.Authentication;

namespace cylaria.Admin
{
	public class adm_functions : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.HyperLink lnkUser;
		protected System.Web.UI.WebControls.HyperLink lnkDesktop;
		protected System.Web.UI.WebControls.HyperLink lnkModule;
		protected System.Web.UI.WebControls.HyperLink lnkSQL;
		protected System.Web.UI.WebControls.HyperLink lnkData;
		protected System.Web.UI.WebControls.HyperLink lnkEmail;
		protected System.Web.UI.WebControls.HyperLink lnkMigration;
		protected System.Web.UI.WebControls.HyperLink lnkSite;
		protected System.Web.UI.WebControls.HyperLink lnkLog;
		protected System.Web.UI.WebControls.Label lblIP;
		protected System.Web.UI.WebControls.Button btnClearCache;

		protected override void OnInit(EventArgs e)
		{
			// Handlers are subscribed in OnInit, before base.OnInit runs, so the Load handler and
			// the button handler are attached before the Load and postback events fire.
			this.Load +=new EventHandler(this.adm_funtions_Load);
			btnClearCache.Click +=new EventHandler(btnClearCache_Click);

			base.OnInit(e);
		}

		private void btnClearCache_Click(object sender, EventArgs e)
		{
			try
			{							
				DataCache.Reset();				
				this.Page.ClientScript.RegisterClientScriptBlock(typeof(string),"succ",@"<script>alert('Xoa cache thanh cong');</script>");			
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}


		private void adm_funtions_Load(object sender, EventArgs e)
		{
			// URLs and the address are set only on the first request, and on postbacks the control
			// values come back from view state.
			if (!this.Page.IsPostBack) {			
				try
				{					
					lnkUser.NavigateUrl   = UrlProvider.AdminUrl("user","list");
					lnkSQL.NavigateUrl    = UrlProvider.AdminUrl("admin","sql");
					lnkLog.NavigateUrl    = UrlProvider.AdminUrl("admin","log");
					lnkEmail.NavigateUrl  = UrlProvider.AdminUrl("admin","sendemail");
					lnkDesktop.NavigateUrl = UrlProvider.AdminUrl("desktop","list");
					lnkSite.NavigateUrl = UrlProvider.AdminUrl("desktop","sitelist");
					lnkModule.NavigateUrl = UrlProvider.AdminUrl("module","list");
					lnkMigration.NavigateUrl = UrlProvider.AdminUrl("admin", "migration");
					lblIP.Text = Request.UserHostAddress;
				}
				catch (Exception ex)
				{
					Response.Write(ex.Message);
				}
			}
		}
	}
}
