using System;
using System.Web;
using System.Web.Security;
using cylaria.Core;

namespace cylaria.Authentication
{
	/// <summary>
	/// Forms authentication: the signed-in user is HttpContext.Current.User.Identity.Name, looked up
	/// in USR_Users once per request.
	/// </summary>
	public class Authenticate
	{
		public Authenticate()
		{
		}

		/// <summary>
		/// The signed-in user, or null for a visitor.
		/// </summary>
		public static User CurrentUser
		{
			get
			{
				HttpContext context = HttpContext.Current;
				if (context.User == null || !context.User.Identity.IsAuthenticated) return null;
				User user = (User)context.Items["CurrentUser"];
				if (user == null)
				{
					user = new UserDB().Load(context.User.Identity.Name);
					context.Items["CurrentUser"] = user;
				}
				return user;
			}
		}

		public static bool IsAdmin
		{
			get
			{
				User user = CurrentUser;
				return user != null && user.IsSuperAdmin;
			}
		}

		public static bool IsAdminSite
		{
			get
			{
				User user = CurrentUser;
				return user != null && String.Compare(user.SiteAdmin, PortalUtils.SiteName, true) == 0;
			}
		}

		public static string HashPassword(string password)
		{
			return FormsAuthentication.HashPasswordForStoringInConfigFile(password, "SHA1");
		}
	}
}
