/*
 * Defines SiteInfo, which holds one site's name, title, description and skin, and SiteController,
 * which saves and loads it in SYS_Site with parameterised SQL. SiteName is the key in every
 * statement, so Update changes the other three columns but cannot rename a site. Delete clears a
 * site's windows, their settings, the site row and its desktops inside one DataTransaction.
 */
using System;
using System.Data;
using System.Web;

namespace cylaria.Core{
/// <summary>
/// Its fields start as empty strings, so a new SiteInfo holds no nulls.
/// </summary>
public class SiteInfo  
    {
    
	#region Private fields
    private string _SiteName = "";
    private string _Title = "";
    private string _Description = "";
    private string _Skin = "";
    #endregion

    #region Constructors and destructor

    public SiteInfo()
        {
    }

    #endregion

    #region Public properties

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

	public string Skin
        {
        get { return _Skin; }
        set { _Skin = value; }
    }

	#endregion
}

// End SiteInfo

public class SiteController
    {
    const string INSERT_SYS_SITE = 
    "INSERT INTO SYS_Site (SiteName, Title, Description, Skin) " + 
    " VALUES (@SiteName, @Title, @Description, @Skin)";
	
	const string UPDATE_SYS_SITE = 
	"UPDATE SYS_Site SET " + 
	" Title = @Title, " + 
	" Description = @Description, " + 
	" Skin = @Skin " + 
	" WHERE (SiteName = @SiteName)";
	
	const string DELETE_SYS_SITE = 
	"DELETE FROM SYS_Site WHERE (SiteName = @SiteName)";
	
	const string LOAD_SYS_SITE = 
	"SELECT * FROM SYS_Site WHERE (SiteName = @SiteName)";
	
    const string LOAD_LIST_SYS_SITE = 
    "SELECT * FROM SYS_Site";
    
    public SiteController()
    {
    }
    
    #region Manual methods

	#region Update, delete process
    
	/// <summary>
	/// Returns what DataFactory.Execute reports for the INSERT.
	/// </summary>
	public int Insert(SiteInfo site) 
    {
        int iResult=0;
		try
		{
			DataParameter[] prams = {
				new DataParameter("@SiteName", site.SiteName), 
				new DataParameter("@Title", site.Title), 
				new DataParameter("@Description", site.Description), 
				new DataParameter("@Skin", site.Skin)};
            iResult = DataFactory.Execute(INSERT_SYS_SITE, prams);
		}    
		catch (Exception ex)
        {
            throw ex;
        }
        return iResult;
    }


    public int Update(SiteInfo site) 
    {
		int iResult=0;
		try
		{
		    DataParameter[] prams = {
				new DataParameter("@Title", site.Title), 
				new DataParameter("@Description", site.Description), 
				new DataParameter("@Skin", site.Skin), 
				new DataParameter("@SiteName", site.SiteName)};
			iResult=DataFactory.Execute(UPDATE_SYS_SITE, prams);
			
		}    
		catch (Exception ex)
        {
          
            throw ex;
        }
        return iResult;
    }
    
	/// <summary>
	/// All statements share one transaction and roll back together when any of them fails.
	/// </summary>
	public void Delete(string sitename)
    {
		DataTransaction trans = new DataTransaction();
		try
		{
			trans.BeginTransaction();

			// The window IDs are collected first, because these joins need the desktop and site
			// rows that are deleted further down.
			string sql = "SELECT SYS_Window.ID FROM SYS_Window INNER JOIN "+
					"SYS_Desktop ON SYS_Window.DesktopID = SYS_Desktop.ID INNER JOIN "+
					"SYS_Site ON SYS_Desktop.SiteName = SYS_Site.SiteName "+
					"WHERE     (SYS_Site.SiteName = @SiteName)";
            DataParameter pram = new DataParameter("@SiteName", sitename);
			DataTable dtbl = trans.Select(sql, pram);
            // Each window and its settings are deleted one at a time by ID, with the ID passed in
            // its string form.
            for (int i = 0; i < dtbl.Rows.Count; i++)
            {
				DataParameter pram1 = new DataParameter("@ID", dtbl.Rows[i]["ID"].ToString());
				trans.Execute("DELETE FROM SYS_Window WHERE ID=@ID", pram1);
				DataParameter pram2 = new DataParameter("@WindowID", dtbl.Rows[i]["ID"].ToString());
				trans.Execute("DELETE FROM SYS_Setting WHERE WindowID=@WindowID", pram2);
			}

			DataParameter pram3=new DataParameter("@SiteName",sitename);
			trans.Execute(DELETE_SYS_SITE, pram3);

			sql="delete from sys_desktop where (SiteName = @SiteName)";
			DataParameter pram4=new DataParameter("@SiteName",sitename);
			trans.Execute(sql,pram4);

			trans.Commit();
		}
		catch (Exception ex)
		{
			trans.Rollback();
			throw ex;
		}

    }
    #endregion

    /// <summary>
    /// A NULL in any of the four columns makes its string cast throw.
    /// </summary>
    public SiteInfo Converting(System.Data.DataRow row)
    {
       SiteInfo item =null;
        try
            {
    		item = new SiteInfo();
			item.SiteName = (string)row["SiteName"];
			item.Title = (string)row["Title"];
			item.Description = (string)row["Description"];
			item.Skin = (string)row["Skin"];
        }
        catch (Exception ex)
        {
          throw ex;
        }
        return item;
    }

	/// <summary>
	/// Returns null when no site has this name.
	/// </summary>
	public SiteInfo Load(string SiteName)
	{
	   SiteInfo item =null;
		try
			{
				DataParameter[] prams = {new DataParameter("@SiteName", SiteName)};
				
				System.Data.DataTable dt = DataFactory.SelectTable(LOAD_SYS_SITE,prams);
				if(dt.Rows.Count>0)
					item = Converting(dt.Rows[0]);
				
			}
		catch (Exception ex)
			{
			throw ex;
			}
			return item;
	}

   
    /// <summary>
    /// Returns every site row without converting it.
    /// </summary>
    public System.Data.DataTable LoadTable()
    {
		System.Data.DataTable dt = null;
		try
		{
			dt = DataFactory.SelectTable(LOAD_LIST_SYS_SITE);
		}
		catch (Exception ex)
        {
            throw ex;
        }
        return dt;
    }
	#endregion
}
}
