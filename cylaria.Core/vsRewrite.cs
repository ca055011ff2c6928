using System;
using System.Web;


namespace cylaria.Core
{
	/// <summary>
	/// Summary description for vsRewrite.
	/// </summary>
	public class vsRewrite
	{
		public vsRewrite()
		{
		}
		
		/// <summary>
		/// Filter out URLs that don't need rewriting in any way.
		/// </summary>
		/// <param name="app">The System.Web.HttpApplication instance of the application.
		/// </param>
		private bool NeedRewrite(string url, HttpApplication app)
		{
			// Tránh trường hợp url có ~/ROOTFODLER/projector.aspx
			if(url.ToLower().IndexOf(UrlProvider.Projector.ToLower())>= 0) return true;
			if(url.ToLower().IndexOf(UrlProvider.AdminPage.ToLower())>= 0) return true;
			
			return false;
		}

		/// <summary>
		/// Returns the redirect with {{param}} segments filled from the url, or "" when there is no
		/// match. For example, look_for "/a/{{param1}}" with url "/a/5" becomes "/a/5", and each
		/// {{param1}} in the redirect becomes "5". The first segment and the segment count must
		/// match.
		/// </summary>
		private string Get_redirect_url(string url, string look_for, string redirect) 
		{
			string[] urlParts=url.Split('/');
			if(look_for.IndexOf("{{param")>=0)
			{
				string[] lf_parts=look_for.Split('/');
				if(urlParts[0].ToLower()!=lf_parts[0].ToLower()) return "";
				if(urlParts.Length!=lf_parts.Length) return "";
				for(int j=0; j<urlParts.Length; j++)
				{
					string seg=urlParts[j];
					string param=lf_parts[j];
					if(param.IndexOf("{{")!= -1)
					{
						look_for=look_for.Replace(param,seg);
						redirect=redirect.Replace(param, seg);
					}
				}
			}
			if(look_for.ToLower()!=url.ToLower()) return "";
			return redirect;
		} 
		
		public void rewirteURL(HttpApplication app)
		{
			if(!NeedRewrite(app.Request.Path, app))
				return;
			// A CRR query value clears the cached rules so they are reread from the file on this
			// request.
			if(app.Request.QueryString["CRR"]!=null)
				HttpContext.Current.Application["RewriteRules"]=null;

			//Visual Portal Rule			
			string rootFolder=UrlProvider.RootFolder;
			vsRewriteRuleCollection rules=vsRewriteConfig.GetRules();
			// Rules are tried in file order and the first match wins, so more specific rules must
			// come earlier.
			for(int i=0; i<rules.Count; i++)
			{
				// RedirectTo={RootFolder}/Portal/sys_desktop/view.aspx
				string	look_for=rules[i].LookFor.Replace("~", rootFolder);
				string redirect=rules[i].RedirectTo.Replace("~", rootFolder);

				// Từ app.Request.Path sẽ được phân tách và lưu trữ vào mảng 'Redirect'.
				// App.Request.Path ={{RootFolder}}/Portal/sys_desktop/view.aspx?desktop_id=1
				redirect=Get_redirect_url(app.Request.Path, look_for,redirect);
				if(redirect!="")
				{
					// The original query string is appended with "&", so the redirect target is
					// expected to already carry a "?".
					redirect=redirect+"&"+app.Request.QueryString.ToString();
					app.Context.RewritePath(redirect);
					return;
				}
			}
		}
	}
}
