/*
 * Reads and writes per-module settings as Keyword/Val rows in table SYS_ModSetting through
 * DataFactory with named parameters, and builds cache keys that include the site name. Save calls
 * Update first and falls back to Insert when Update returns 0. DesktopInfo is a separate holder
 * for one desktop's fields.
 */
using System;
using System.Data.OleDb;

namespace cylaria.Core
{
	public class ModSettingController
	{
		#region SQL-------------------------------------------------------------
		private const string INSERT_SYS_MODSETTING = "INSERT INTO SYS_ModSetting (ModuleID, Keyword, Val)  VALUES (@ModuleID, @Keyword, @Val)"; 
		private const string UPDATE_SYS_MODSETTING = "UPDATE SYS_ModSetting SET  Val = @Val  WHERE (Keyword = @Keyword) AND (ModuleID = @ModuleID)";
		/// <summary>
		/// Returns the Val column of the row matching both the keyword and the module.
		/// </summary>
		private const string LOAD_SYS_MODSETTING = "SELECT val FROM SYS_ModSetting WHERE (Keyword = @Keyword) AND (ModuleID = @ModuleID)";
		#endregion
		#region CONSTRUCTORs----------------------------------------------------
		public ModSettingController()
		{
		}
		#endregion
		#region METHODS---------------------------------------------------------
		/// <summary>
		/// Adds a row; exceptions from DataFactory pass to the caller with their type unchanged.
		/// </summary>
		public int Insert(string moduleID, string keyword, string val)
		{
			int rs=0;
			try
			{
				DataParameter[] ps = new DataParameter[]{new DataParameter("@ModuleID",moduleID),
															new DataParameter("@Keyword",keyword),
															new DataParameter("@Val",val)};
				rs=DataFactory.Execute(INSERT_SYS_MODSETTING, ps);
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
			return rs;
		} 
		/// <summary>
		/// Parameters are listed in the same order as their placeholders appear in
		/// UPDATE_SYS_MODSETTING, as in Insert and Load.
		/// </summary>
		public int Update(string moduleID, string keyword, string val)
		{
			int rs=0;
			try
			{
				DataParameter[] ps = new DataParameter[]{ new DataParameter("@Val",val),
															new DataParameter("@Keyword",keyword),
															new DataParameter("@ModuleID",moduleID)};
				rs=DataFactory.Execute(UPDATE_SYS_MODSETTING, ps);
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
			return rs;
		}
		/// <summary>
		/// Returns "" when no row matches and the scalar is null. A database null also yields ""
		/// through ToString.
		/// </summary>
		public string Load(string moduleID, string keyword)
		{
			try
			{
				DataParameter[] ps = new DataParameter[]{ new DataParameter("@Keyword",keyword),
															new DataParameter("@ModuleID",moduleID)};
				object rs=DataFactory.ExecuteScalar(LOAD_SYS_MODSETTING, ps);
				if (rs!=null ) return rs.ToString();
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
			return "";
		}
		/// <summary>
		/// When Update returns 0 for the module and keyword, Insert adds the row instead.
		/// </summary>
		public void Save(string moduelID, string keyword, string val)
		{
			if (Update(moduelID, keyword, val) == 0) Insert(moduelID, keyword, val);
		}
        /// <summary>
        /// For example, moduleID "12" and key "title" give "ModSetting_" plus the site name plus
        /// "_12_title", so the same module and key under different site names get different keys.
        /// </summary>
        public static String GetCacheKey(String moduleID, String key)
		{
            String cacheKey= "ModSetting_" + PortalUtils.SiteName + "_" + moduleID + "_" + key;
			return cacheKey;
		}
		#endregion
	}

    /// <summary>
    /// Plain property bag; the constructor sets strings to "", numbers to 0 and IsHome to false, so
    /// no property starts null.
    /// </summary>
    public class DesktopInfo
    {
        int _ID;
        string _DesktopName;
        string _SiteName;
        string _Title;
        string _Description;
        bool _IsHome;
        string _DesktopPath;
        int _OrderIndex;

        public DesktopInfo()
        {
            _ID = 0;
            _DesktopName = "";
            _SiteName = "";
            _Title = "";
            _Description = "";
            _IsHome = false;
            _DesktopPath = "";
            _OrderIndex = 0;
        }
        public int ID 
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public string DesktopName 
        {
            get { return _DesktopName; }
            set { _DesktopName = value; }
        }
        public string SiteName 
        {
            get { return _SiteName; }
            set { _SiteName = value; }
        }
        public string Title 
        {
            get { return _Title; }
            set { _Title = value; }
        }
        public string Description 
        {
            get { return _Description; }
            set { _Description = value; }
        }
        public bool IsHome 
        {
            get { return _IsHome; }
            set { _IsHome = value; }
        }
        public string DesktopPath 
        {
            get { return _DesktopPath; }
            set { _DesktopPath = value; }
        }
        public int OrderIndex 
        {
            get { return _OrderIndex; }
            set { _OrderIndex = value; }
        }
      
    }
}
