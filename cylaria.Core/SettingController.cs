/*
 * Keeps name/value settings per window ID in SYS_Setting. GetSettingHashTable loads all of a
 * window's settings once and caches the Hashtable under GetCacheKey. SaveSetting updates or
 * inserts one row but leaves the cache alone, so a cached table keeps its old values until that
 * key is cleared.
 */
using System;
using System.Collections;
using System.Data;

namespace cylaria.Core
{
	public class SettingController
	{
		#region SQL-------------------------------------------------------------
		private const string INSERT_SYS_SETTING = "INSERT INTO SYS_Setting (WindowID, Name, Val) VALUES (@WindowID, @Name, @Val)";
		private const string UPDATE_SYS_SETTING = "UPDATE SYS_Setting SET Val = @Val WHERE (Name = @Name) AND (WindowID = @WindowID)";
		private const string LOAD_SYS_SETTING = "SELECT Name, Val FROM SYS_Setting WHERE (WindowID = @WindowID)";
		#endregion
		#region METHODS---------------------------------------------------------
		public static Hashtable GetSettingHashTable(int windowID)
		{
			string cacheKey = GetCacheKey(windowID);
			Hashtable settings = (Hashtable)DataCache.GetCache(cacheKey);
			if (settings != null) return settings;

			settings = new Hashtable();
			DataTable tbl = DataFactory.SelectTable(LOAD_SYS_SETTING, new DataParameter("@WindowID", windowID));
			// If Name repeats, the last row's value wins.
			foreach (DataRow row in tbl.Rows)
				settings[row["Name"].ToString()] = row["Val"].ToString();
			DataCache.SetCache(cacheKey, settings);
			return settings;
		}
		public static void SaveSetting(string name, int windowID, string val)
		{
			DataParameter[] ps = new DataParameter[]{ new DataParameter("@Val", val),
														new DataParameter("@Name", name),
														new DataParameter("@WindowID", windowID)};
			// Updates first and inserts, with the same parameter array, only when no row matched.
			if (DataFactory.Execute(UPDATE_SYS_SETTING, ps) == 0)
				DataFactory.Execute(INSERT_SYS_SETTING, ps);
		}
		public static string GetCacheKey(int windowID)
		{
			return "Setting_" + windowID.ToString();
		}
		#endregion
	}
}
