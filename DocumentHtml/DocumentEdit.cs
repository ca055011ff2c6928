/*
 * Admin-only page for editing a window's HTML and cache time. On first load it fills both fields
 * from DocumentHtmlController.LoadContent. Saving writes them back through Save, removes the
 * cached copy under the key from DocumentHtml.GetCacheKey, then redirects to the desktop URL. Each
 * handler repeats the admin check and writes any exception message to the response.
 */
namespace DocumentHtml
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using cylaria.Core;
	using FreeTextBoxControls;

	public class DocumentEdit : WindowSetting
	{
		protected FreeTextBox ftbContent;
		protected System.Web.UI.WebControls.TextBox txtCacheTime;
		protected System.Web.UI.WebControls.Label lblReminder;
		protected System.Web.UI.WebControls.Button btnSave;

		/// <summary>
		/// Registers setvalue, which the links in lblReminder call to fill the cache time.
		/// </summary>
		private void RegScript()
		{
			// ClientID is spliced in because the rendered element id can differ from the server
			// ID.
			string clickscript = @"
<script type='text/javascript'>
    function setvalue(val)
    {
        var c = document.getElementById('" + txtCacheTime.ClientID + @"');
        if(c) c.value = val;
    }
</script>";
			Page.ClientScript.RegisterClientScriptBlock(typeof(string), "setvalue", clickscript);

			// Each link sets the field to one of these values: 1440, 43200 or 525600. The value
			// 43200 also matches the controller's default for a window that has no row.
			int[] vals ={60*24, 43200,365*24*60};
			lblReminder.Text="<a href='javascript:setvalue(" + vals[0].ToString() + @")'>a day</a>, ";
			lblReminder.Text+="<a href='javascript:setvalue(" + vals[1].ToString() + @")'>a month</a>, ";
			lblReminder.Text+="<a href='javascript:setvalue(" + vals[2].ToString() + @")'>an year</a>, ";
		}
		protected void Page_Load(object sender, System.EventArgs e)
		{
			
			try
			{	
				
				if(!cylaria.Authentication.Authenticate.IsAdmin)
				{
					Response.Write("You have not enough right to acces this action");
					return;
				}
				RegScript();
				// Filling the fields only on first load stops a postback from replacing the user's
				// edits before btnSave_Click reads them.
				if(Page.IsPostBack==false)
				{
					DocumentHtmlController crl =new DocumentHtmlController();
					DocumentHtmlInfo info = crl.LoadContent(WindowID);
					ftbContent.Text = info.Content;
					txtCacheTime.Text = info.CacheTime.ToString();
					
				}
			}
			catch(Exception ex)
			{
				Response.Write(ex.Message);
			}
		}

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			try
			{
				if(!cylaria.Authentication.Authenticate.IsAdmin)
				{
					Response.Write("You have not enough right to acces this action");
					return;
				}

				DocumentHtmlInfo doc= new DocumentHtmlInfo();
				doc.WindowID = WindowID;
				doc.Content = ftbContent.Text;
				// Non-numeric text makes this throw, so nothing is saved and the catch shows the
				// message.
				doc.CacheTime = Convert.ToInt32(txtCacheTime.Text);
	
				DocumentHtmlController crl = new DocumentHtmlController();
				crl.Save(doc);
				// Clearing the entry makes the viewing page reload from the database instead of
				// serving old content until it expires.
				string cacheKey = DocumentHtml.GetCacheKey(WindowID);
				cylaria.Core.DataCache.RemoveCache(cacheKey);
				cylaria.Core.DataCache.RemoveCache(cacheKey);
				
				string url  =WindowDesktopUrl();
				Response.Redirect(url);
			}
			catch(Exception ex)
			{
				Response.Write(ex.Message);
			}
		}
	}
}
