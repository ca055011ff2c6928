/*
 * Reads and writes USR_Users through DataFactory with named parameters. Insert writes every column
 * of a User, Load maps the first matching row onto a new User, and LoadList returns a few columns
 * of all users for a grid. The class holds only constant SQL and no state, so a new instance per
 * call, as the pages make, costs nothing.
 */
using System;
using System.Data;
using cylaria.Core;

namespace cylaria.Authentication
{
	public class UserDB
	{
		#region SQL-------------------------------------------------------------
		private const string INSERT_USR_USERS = "INSERT INTO USR_Users (UserName, Password, Email, Fullname, IsSuperAdmin, SiteAdmin, RegistedDate) VALUES (@UserName, @Password, @Email, @Fullname, @IsSuperAdmin, @SiteAdmin, @RegistedDate)";
		private const string LOAD_USR_USERS = "SELECT UserName, Password, Email, Fullname, IsSuperAdmin, SiteAdmin, RegistedDate FROM USR_Users WHERE (UserName = @UserName)";
		/// <summary>
		/// Leaves out Password, IsSuperAdmin and SiteAdmin, so the grid bound to this list never
		/// receives password hashes or rights.
		/// </summary>
		private const string LIST_USR_USERS = "SELECT UserName, Fullname, Email, RegistedDate FROM USR_Users ORDER BY UserName";
		#endregion
		#region METHODS---------------------------------------------------------
		public int Insert(User user)
		{
			DataParameter[] ps = new DataParameter[]{ new DataParameter("@UserName", user.UserName),
														new DataParameter("@Password", user.Password),
														new DataParameter("@Email", user.Email),
														new DataParameter("@Fullname", user.Fullname),
														new DataParameter("@IsSuperAdmin", user.IsSuperAdmin),
														new DataParameter("@SiteAdmin", user.SiteAdmin),
														new DataParameter("@RegistedDate", user.RegistedDate)};
			// Insert does not look for an existing user name, so callers check with Load first, as
			// registration does.
			return DataFactory.Execute(INSERT_USR_USERS, ps);
		}

		/// <summary>
		/// The user of that name, or null when there is none.
		/// </summary>
		public User Load(string userName)
		{
			DataTable tbl = DataFactory.SelectTable(LOAD_USR_USERS, new DataParameter("@UserName", userName));
			if (tbl.Rows.Count == 0) return null;
			DataRow row = tbl.Rows[0];
			User user = new User();
			user.UserName = row["UserName"].ToString();
			user.Password = row["Password"].ToString();
			user.Email = row["Email"].ToString();
			user.Fullname = row["Fullname"].ToString();
			user.IsSuperAdmin = (bool)row["IsSuperAdmin"];
			user.SiteAdmin = row["SiteAdmin"].ToString();
			user.RegistedDate = (DateTime)row["RegistedDate"];
			return user;
		}

		public DataTable LoadList()
		{
			return DataFactory.SelectTable(LIST_USR_USERS);
		}
		#endregion
	}
}
