using System.Web ;
using System.Web.UI;

namespace cylaria.Core
{
	/// <summary>
	/// Summary description for UrlProvider.
	/// </summary>
	public class UrlProvider
	{
		public UrlProvider()
		{
		}

		/// <summary>
		/// ResolveUrl("~") ends in "/", and that slash is cut off, so the root site gives "" and a
		/// virtual directory gives "/app".
		/// </summary>
		public static string RootFolder
		{
			get 
			{
				Control ctrl = new Control();
				string rootFolder=ctrl.ResolveUrl("~");

				rootFolder=rootFolder.Substring(0, rootFolder.Length-1);
				return rootFolder;
			}
		}

		#region Administrator
		/// <summary>
		/// vd : ~/DocLib/AdminControl.aspx 
		/// </summary>
		/// <param name="domain"></param>
		/// <returns></returns>
		public static string AdminUrl(string domain)
		{
			return RootFolder+"/"+domain+"/"+AdminPage;
		}

		/// <summary>
		/// vd : ~/DocLib/Category/Category_List.aspx
		/// </summary>
		/// <param name="domain"></param>
		/// <param name="action"></param>
		/// <returns></returns>
		public static string AdminUrl(string domain, string action)
		{
			return RootFolder+"/"+domain+"/"+action+"/"+AdminPage;
		}
		public static string AdminUrl(string domain, string action, string ID)
		{
			return RootFolder+"/"+domain+"/"+action+"/"+ID+"/"+AdminPage;
		}
		public static string AdminUrl(string domain, string action, string ID, string catID)
		{
			return RootFolder+"/"+domain+"/"+action+"/"+ID+"/"+catID.ToString()+"/"+AdminPage;
		}
		public static string AdminUrl(string domain, string action, string ID, string catID, string otherID)
		{
			return RootFolder+"/"+domain+"/"+action+"/"+ID+"/"+catID.ToString()+"/"+otherID+"/"+AdminPage;
		}
		#endregion

		#region client
		public static string HomeUrl
		{
			get 
			{
				// At the site root RootFolder is "", so a leading "/" is supplied here.
				if(RootFolder!="")
					return RootFolder+"/"+Projector;
				return "/"+Projector;
			}
		}

		/// <summary>
		/// VisualPortal Projector page name
		/// </summary>
		public static string Projector
		{
			get 
			{
				// View url point :  Application["projector"]
				if(HttpContext.Current.Application["projector"]!=null)
					return HttpContext.Current.Application["projector"].ToString();

				string projector=System.Web.Configuration.WebConfigurationManager.AppSettings["projector"].ToString();

				// Set url point  into Applicateion["projector"] aginst of continues reading from web.confg
				HttpContext.Current.Application["projector"] = projector;
				return  projector;
			}
		}

		/// <summary>
		/// Admin page name
		/// </summary>
		public static string AdminPage
		{
			get 
			{
				// View url point :  Application["adminpage"]
				if(HttpContext.Current.Application["adminpage"]!=null)
					return HttpContext.Current.Application["adminpage"].ToString();
				
				string adminPage=System.Web.Configuration.WebConfigurationManager.AppSettings["adminpage"].ToString();

				// Set url point  into Applicateion["adminpage"] aginst of continues reading from web.confg
				HttpContext.Current.Application["adminpage"] = adminPage;
				return  adminPage;
			}
		}
		
		/// <summary>
		/// For example, desktop "news" under root "/app" with projector "p.aspx" gives
		/// "/app/news/p.aspx".
		/// </summary>
		public static string DesktopUrl(string desktopName)
		{
			return RootFolder+"/"+desktopName+"/"+Projector;
		}
		public static string DesktopUrl(string desktopName, string ID)
		{
			return RootFolder+"/"+desktopName+"/"+ID+"/"+Projector;
		}
		public static string DesktopUrl(string desktopName, string ID, string catID)
		{
			return RootFolder+"/"+desktopName+"/"+ID+"/"+catID+"/"+Projector;
		}
		public static string DesktopUrl(string desktopName, string ID, string catID, string ortherID)
		{
			return RootFolder+"/"+desktopName+"/"+ID+"/"+catID+"/"+ortherID+"/"+Projector;
		}
		#endregion

	}
}
