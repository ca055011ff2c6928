/*
 * Static helpers that resolve the current site, desktop, module and skin for a web request and
 * fill drop-down lists from lookup tables. SiteName, taken from the request host, feeds the
 * queries and cache keys. The desktop chain runs from CurrentDesktopName to CurrentDesktop to
 * CurrentDesktopID and falls back to the site's home desktop when the query string has no
 * deskname. The home desktop name and the skin path are cached in DataCache under per-site keys,
 * so code that changes those rows must remove the matching key. Panels and UpdatePanels pass a
 * panel list to subscribers.
 */
using System;
using System.Data;
using System.Collections;

namespace cylaria.Core
{
	/// <summary>
	/// Summary description for PortalUtils.
	/// </summary>
	public class PortalUtils
	{
		#region private static fileds
		/// <summary>
		/// Static, so one list is shared by every request in the application.
		/// </summary>
		private static ArrayList _Panels;
		#endregion

		#region public properties

		/// <summary>
		/// Get HomePage DesktopName form database
		/// </summary>
		public static string HomePageDesktopName
		{
			get 
			{
				string sitename=SiteName;
				string key=HomepageDesktopNameCacheKey(sitename);
				// A cached name is returned before any query. Only names that were found are
				// cached, so a site with no desktops queries the database on every read.
				object cache=DataCache.GetCache(key);
				if(cache!=null) return cache.ToString();

				try
				{
					// Check isHome

					string script="select DesktopName from sys_desktop where (ishome=1) and (sitename=@SiteName)";
					DataTable tbl= DataFactory.SelectTable(script, new DataParameter("@SiteName", SiteName));
					if(tbl.Rows.Count>0)
					{
						DataCache.SetCache(key, tbl.Rows[0][0].ToString());
						return tbl.Rows[0][0].ToString();
					}

					// When no desktop is marked as home, TOP 1 without an ORDER BY does not fix
					// which desktop is returned.
					script="select top 1 DesktopName from sys_desktop where sitename=@SiteName";
					DataTable tbl1 = DataFactory.SelectTable(script, new DataParameter("@SiteName", SiteName));
					if (tbl1.Rows.Count > 0)
					{
						DataCache.SetCache(key, tbl1.Rows[0][0].ToString());
						return tbl1.Rows[0][0].ToString();
					}
				}
				catch(Exception ex)
				{
					// The caught exception is wrapped in a new one that carries only its message
					// text.
					throw new Exception("PortalUtils : Canot find desktop id : "+ ex.Message); 
				}
				return "";
			}
		}

		/// <summary>
		/// Example: site name abc gives HOMEPAGE_DESKTOPNAME_abc.
		/// </summary>
		public static string HomepageDesktopNameCacheKey(string sitename)
		{
			return "HOMEPAGE_DESKTOPNAME_"+sitename;
		}
		/// <summary>
		/// Clears the cached home desktop name so the next HomePageDesktopName read queries the
		/// table again. Call it after a site's home flag or desktop names change.
		/// </summary>
		public static void RemoveHomepageDesktopNameCache(string sitename)
		{
			string key=HomepageDesktopNameCacheKey(sitename);
			DataCache.RemoveCache(key);
		}

		public static string CurrentDesktopName
		{
			get 
			{
				string url=System.Web.HttpContext.Current.Request.RawUrl;
				// No desktop applies on admin pages, so an empty name is returned before the query
				// string is read.
				if(url.ToLower().IndexOf(UrlProvider.AdminPage)>-1) return "";

				// A deskname in the query string takes precedence over the home desktop, even when
				// it is empty.
				if(System.Web.HttpContext.Current.Request.QueryString["deskname"]!=null)
				{
					return System.Web.HttpContext.Current.Request.QueryString["deskname"];
				}
				else
				{
					return HomePageDesktopName;
				}
			}
		}
		public static int CurrentDesktopID
		{
			get 
			{
				// desk.ID is read directly, so when no desktop matches, the null from
				// CurrentDesktop throws NullReferenceException.
				DesktopInfo desk=CurrentDesktop;
				return desk.ID;
			}
		}
		/// <summary>
		/// Looks the desktop up in DesktopController.DesktopCollection by a key built from name and
		/// site; a name with no entry yields null.
		/// </summary>
		public static DesktopInfo CurrentDesktop
		{
			get
			{
				 
				string deskName=CurrentDesktopName;
				string key = DesktopController.GetDesktopKey(deskName,SiteName);

				System.Collections.Hashtable collection = DesktopController.DesktopCollection;
				DesktopInfo desk=(DesktopInfo) collection[key];
				return desk;
			}
		}

		public static int GetDesktopIDByWindowID(int windowid)
		{
			string script="select DesktopID from sys_window where id=@id";
			DataParameter param=new DataParameter("@id",windowid);
			object scalar=DataFactory.ExecuteScalar(script, param);
			// -1 signals that no window has that ID.
			if(scalar!=null) return Convert.ToInt32(scalar);
			return -1;
		}
		public static string GetDesktopNameByWindowID(int windowid)
		{
			string script="SELECT     SYS_Desktop.DesktopName "+
				" FROM SYS_Window INNER JOIN SYS_Desktop ON SYS_Window.DesktopID = SYS_Desktop.ID "+
				" WHERE (SYS_Window.ID = @WindowID)";
			
			DataParameter param=new DataParameter("@WindowID", windowid);
			object scalar=DataFactory.ExecuteScalar(script, param);
			if(scalar!=null) return scalar.ToString();
			return "";
		}

		public static System.Collections.ArrayList Panels
		{
			get
			{
				return _Panels;
			}
			// Stores the list first, then raises UpdatePanels with the list as sender, but only
			// for a non-null value; assigning null clears the list without an event.
			set
			{
				_Panels=value;
				if(value!=null)
				{
					if(UpdatePanels !=null)
					{
						EventArgs e=new EventArgs();
						UpdatePanels(value, e );
					}
				}
			}
		}
		/// <summary>
		/// This is a static event, so handlers stay attached for the life of the application unless
		/// they are removed.
		/// </summary>
		public static event System.EventHandler UpdatePanels;
		#endregion

		/// <summary>
		/// Fill Name Desktop 
		/// </summary>
		/// <param name="ddl"></param>
		public static void FillDesktops(System.Web.UI.WebControls.DropDownList ddl)
		{
			string script="select ID, DesktopName FROM sys_desktop where SiteName=@SiteName order by OrderIndex";
			DataTable dt =DataFactory.SelectTable(script, new DataParameter("@SiteName", SiteName));
			ddl.DataSource=dt;
			ddl.DataTextField="DesktopName";
			// Both text and value are the desktop name, so the selected value is a name, not the
			// ID.
			ddl.DataValueField="DesktopName";
			ddl.DataBind();
		}
		public static string SiteName
		{
			get 
			{
				string url=System.Web.HttpContext.Current.Request.Url.Host;
				// Remove a leading "www." from the address
				if (url.StartsWith("www.")) url=url.Substring(4);
				return url;
			}
		}
		public static void FillProvinces(System.Web.UI.WebControls.DropDownList ddl)
		{
			string script="select ProvinceName, ProvinceID FROM Meta_Province order by OrderIndex";
			DataTable dt =DataFactory.SelectTable(script);
			ddl.DataSource=dt;
			ddl.DataTextField="ProvinceName";
			ddl.DataValueField="ProvinceID";
			ddl.DataBind();
		}
		public static void FillNations(System.Web.UI.WebControls.DropDownList ddl)
		{
			string script="select NationName, NationID FROM Meta_Nation order by OrderIndex";
			DataTable dt =DataFactory.SelectTable(script);
			ddl.DataSource=dt;
			ddl.DataTextField="NationName";
			ddl.DataValueField="NationID";
			ddl.DataBind();
		}
		public static void FillSites(System.Web.UI.WebControls.DropDownList ddl)
		{
			string script="select SiteName FROM SYS_Site order by SiteName";
			DataTable dt =DataFactory.SelectTable(script);
			ddl.DataSource=dt;
			ddl.DataTextField="SiteName";
			ddl.DataValueField="SiteName";
			ddl.DataBind();
		}
		public static int GetNextIdentity(DataTransaction trans)
		{
			string script="SELECT @@IDENTITY AS 'Identity'";
			DataTable newTbl=trans.Select(script);
			if(newTbl.Rows.Count>0) return Convert.ToInt32(newTbl.Rows[0][0]);
			return -1;
		}

		/// <summary>
		/// Example: deskID 5 with panel left gives PortletList_5_left; the one-argument overload
		/// gives PortletList_5.
		/// </summary>
		public static string PortletListCacheKey(int deskID, string panel)
		{
			return "PortletList_"+deskID.ToString() + "_"+panel;
		}
		public static string PortletListCacheKey(int deskID)
		{
			return "PortletList_"+deskID.ToString();
		}

		#region for update panel
		public PortalUtils()
		{
		}

		public static string CurrentModuleID
		{
			get 
			{
				string url=System.Web.HttpContext.Current.Request.RawUrl;
				// Only admin page URLs yield a module: the domain query value is matched against
				// SYS_Domain.Keyword, and any other case gives an empty string. The URL is not
				// lowercased here, unlike in CurrentDesktopName, so the match is case-sensitive.
				if(url.IndexOf(cylaria.Core.UrlProvider.AdminPage)>-1) 
				{
					string domain=System.Web.HttpContext.Current.Request.QueryString["domain"];
					string script="SELECT ModuleID FROM SYS_Domain WHERE (Keyword = @Keyword)";
					DataParameter param=new DataParameter("@Keyword", domain);
					object scalar=DataFactory.ExecuteScalar(script, param);
					if(scalar!=null) return scalar.ToString();
				}
				return "";
			}
		}

		public static string GetModuleIDByWindowID(int windowID)
		{
			// Follows window to action to domain: SYS_Window.ActionID to SYS_Action.ID, then
			// SYS_Action.DomainID to SYS_Domain.ID.
			string script=
				"SELECT     SYS_Domain.ModuleID "+
				" FROM SYS_Domain INNER JOIN  "+
				" SYS_Action ON SYS_Domain.ID = SYS_Action.DomainID INNER JOIN "+
				" SYS_Window ON SYS_Action.ID = SYS_Window.ActionID " +
				" WHERE (SYS_Window.ID = @ID)";

			DataParameter param=new DataParameter("@ID", windowID);
			object scalar=DataFactory.ExecuteScalar(script, param);
			if(scalar!=null) return scalar.ToString();
			return "";
		}
		#endregion


		/// <summary>
		/// Builds a new fallback site on each read; CurrentSkinPath uses it when the site has no
		/// row.
		/// </summary>
		public static SiteInfo DefaultSite
		{
			get 
			{
				SiteInfo site=new SiteInfo();
				site.SiteName="vsp";
				site.Title="vsp";
				site.Description="vsp";
				site.Skin="default";

				return site;
			}
		}

		/// <summary>
		///	Get current adminstration skin
		/// </summary>
		public static string CurrentSkinPath
		{
			get 
			{
				// The path is cached per site, so a skin change shows up only after this entry
				// leaves the cache.
				string key = "ADMIN_SKIN_PATH_" + SiteName;
				object cache=DataCache.GetCache(key);
				if(cache!=null) return cache.ToString();

				SiteController siteCntr= new SiteController();
				SiteInfo site=siteCntr.Load( SiteName);
				if(site==null)
					site=DefaultSite;
				string skinPath="";

				// Example: with RootFolder /app and Skin blue the path is
				// /app/portal/skins/blue/desktop/; an empty Skin selects the default folder.
				if(site.Skin !="")
					skinPath=UrlProvider.RootFolder+"/portal/skins/"+site.Skin+"/desktop/";
				else
					skinPath=UrlProvider.RootFolder+"/portal/skins/default/desktop/";

				DataCache.SetCache(key, skinPath);
				return skinPath;
			}
		}
	}
}
