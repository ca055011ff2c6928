/*
 * Displays a window's stored HTML. It reads the content through a per-window cache and falls back
 * to DocumentHtmlController when the cache misses. Admins also get an edit link.
 */
namespace DocumentHtml
{
	using System;
	using System.Web;
	using cylaria.Core;
	using System.Web.UI.WebControls;
	
	public class DocumentHtml : Window
	{
		

		
		
		protected HyperLink lnkEdit;
		
		protected Label lblContent;
		

		/// <summary>
		/// DocumentEdit removes this same key after saving, so both pages must build it
		/// identically; for example, window 7 gives "WIN_7".
		/// </summary>
		public static string GetCacheKey(int winid)
		{
			return "WIN_" + winid.ToString();
		}

		private DocumentHtmlInfo LoadDoc()
		{
			string key = GetCacheKey(this.WindowID);
			object cached = cylaria.Core.DataCache.GetCache(key);
		
			if (cached != null) return (DocumentHtmlInfo)cached;
			
			DocumentHtmlController doccrl = new DocumentHtmlController();
			DocumentHtmlInfo info= doccrl.LoadContent(this.WindowID);
			
			// The row's CacheTime becomes the expiry, so an edited cache time only takes effect
			// once the entry is next refilled.
			cylaria.Core.DataCache.SetCache(key, info, info.CacheTime);		
			return info;
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				if(Page.IsPostBack==false)
				{
					DocumentHtmlInfo info = this.LoadDoc();
					lblContent.Text = info.Content;

					if( cylaria.Authentication.Authenticate.IsAdmin)
					{
						// The returned keyword is not used; SettingUrl does not depend on it.
						GetDomainKeyword(ActionID);
						lnkEdit.NavigateUrl =SettingUrl;
						lnkEdit.Visible = true;
					}
					else
					{
						lnkEdit.Visible = false;
					}
				}
			}
			catch(Exception ex)
			{
				Response.Write(ex.Message);
			}
		}
	}
}
