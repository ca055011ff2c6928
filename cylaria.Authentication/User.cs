/*
 * A property bag for one user: each property reads and writes its field with no checks, and the
 * string fields start empty rather than null, so callers can read them without null tests.
 */
using System;

namespace cylaria.Authentication
{
	/// <summary>
	/// A row of USR_Users. SiteAdmin names the site the user administers; empty for none.
	/// </summary>
	public class User
	{
		#region Private fields
		private string _UserName = "";
		private string _Password = "";
		private string _Email = "";
		private string _Fullname = "";
		private bool _IsSuperAdmin = false;
		private string _SiteAdmin = "";
		/// <summary>
		/// Defaults to the moment the object is built, so an inserted User whose date was never set
		/// is stamped with that time.
		/// </summary>
		private DateTime _RegistedDate = DateTime.Now;
		#endregion

		#region Public properties
		public string UserName
		{
			get { return _UserName; }
			set { _UserName = value; }
		}
		public string Password
		{
			get { return _Password; }
			set { _Password = value; }
		}
		public string Email
		{
			get { return _Email; }
			set { _Email = value; }
		}
		public string Fullname
		{
			get { return _Fullname; }
			set { _Fullname = value; }
		}
		public bool IsSuperAdmin
		{
			get { return _IsSuperAdmin; }
			set { _IsSuperAdmin = value; }
		}
		public string SiteAdmin
		{
			get { return _SiteAdmin; }
			set { _SiteAdmin = value; }
		}
		public DateTime RegistedDate
		{
			get { return _RegistedDate; }
			set { _RegistedDate = value; }
		}
		#endregion
	}
}
