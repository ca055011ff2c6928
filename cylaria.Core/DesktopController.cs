/*
 * Stores and loads desktop rows of the SYS_Desktop table with parameterised SQL. Single statements
 * run through DataFactory, and steps that must succeed or fail together run through one
 * DataTransaction. Rows become DesktopInfo objects through the static Converting method, which
 * LoadID, LoadDesktop and the cached DesktopCollection all share. DesktopCollection keeps every
 * desktop in a Hashtable under the DataCache key DesktopCollectionCacheKey until RemoveCache drops
 * it. Insert, Update and Delete leave that cache as it is.
 */
using System;
using System.Data;
using System.Collections;

namespace cylaria.Core
{
	public class DesktopController
	{
        /// <summary>
        /// Columns and parameters match by name, and ID is not written here.
        /// </summary>
        const string INSERT_SYS_DESKTOP =
        "INSERT INTO SYS_Desktop (DesktopName, SiteName, Title, Description, IsHome, DesktopPath, OrderIndex) " +
        " VALUES (@DesktopName, @SiteName, @Title, @Description, @IsHome, @DesktopPath, @OrderIndex)";

        const string UPDATE_SYS_DESKTOP =
        "UPDATE SYS_Desktop SET " +
        " DesktopName = @DesktopName, " +
        " SiteName = @SiteName, " +
        " Title = @Title, " +
        " Description = @Description, " +
        " IsHome = @IsHome, " +
        " DesktopPath = @DesktopPath, " +
        " OrderIndex = @OrderIndex " +
        " WHERE (ID = @ID)";


        const string DELETE_SYS_DESKTOP =
        "DELETE FROM SYS_Desktop WHERE (ID = @ID)";

        const string LOAD_SYS_DESKTOP =
        "SELECT * FROM SYS_Desktop WHERE (ID = @ID)";

        /// <summary>
        /// Finds a desktop by its name within one site; LoadDesktop uses only the first row this
        /// returns.
        /// </summary>
        const string LOAD_SYS_DESKTOP2=
        "SELECT * FROM SYS_Desktop WHERE (DesktopName = @DesktopName) AND (SiteName = @SiteName)";
        
        const string LOAD_LIST_SYS_DESKTOP =
        "SELECT * FROM SYS_Desktop";

        public DesktopController()
		{
		}

		#region Manual methods

		#region Update, delete processing

		/// <summary>
		/// Binds every DesktopInfo field except ID and returns whatever DataFactory.Execute reports
		/// for the INSERT; any failure is rethrown to the caller.
		/// </summary>
		public int Insert(DesktopInfo desk)
		{
			int iResult=0;
			try
			{
				DataParameter[] prams = {
											new DataParameter("@DesktopName", desk.DesktopName),
											new DataParameter("@SiteName", desk.SiteName),
											new DataParameter("@Title", desk.Title),
											new DataParameter("@Description", desk.Description),
											new DataParameter("@IsHome", desk.IsHome),
											new DataParameter("@DesktopPath", desk.DesktopPath),
                                            new DataParameter("@OrderIndex", desk.OrderIndex)
										};
				iResult = DataFactory.Execute(INSERT_SYS_DESKTOP,prams);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return iResult;
		}


		/// <summary>
		/// Overwrites all editable columns of the row whose ID equals desk.ID; if no row has that
		/// ID, the UPDATE changes nothing.
		/// </summary>
		public int Update(DesktopInfo desk)
		{
			int iResult=0;
			try
			{
				DataParameter[] prams = {
											new DataParameter("@DesktopName", desk.DesktopName),
											new DataParameter("@SiteName", desk.SiteName),
											new DataParameter("@Title", desk.Title),
											new DataParameter("@Description", desk.Description),
											new DataParameter("@IsHome", desk.IsHome),
											new DataParameter("@DesktopPath", desk.DesktopPath),
                                            new DataParameter("@OrderIndex", desk.OrderIndex),
                                            new DataParameter("@ID", desk.ID)
										};
                 iResult=DataFactory.Execute(UPDATE_SYS_DESKTOP, prams);
			}
			catch (Exception ex)
			{

                throw ex;
			}
			return iResult;
		}

		/// <summary>
		/// Removes a desktop, the settings of its windows and the windows themselves in one
		/// transaction, so a failure at any step rolls all of them back.
		/// </summary>
		public void Delete(int id)
		{
           DataTransaction trans = new DataTransaction();
           try
           {
               trans.BeginTransaction();

               DataParameter pram = new DataParameter("@ID", id);
               trans.Execute(DELETE_SYS_DESKTOP, pram);


               // Settings must go before windows, because this subquery finds them through the
               // SYS_Window rows with this DesktopID, which the next statement deletes.
               string strSql = "DELETE FROM SYS_Setting WHERE (WindowID IN (SELECT ID FROM SYS_Window WHERE (DesktopID = @DesktopID)))";
               DataParameter pram2 = new DataParameter("@DesktopID", id);
               trans.Execute(strSql, pram2);

               strSql = "DELETE FROM SYS_Window WHERE (DesktopID = @DesktopID)";
               DataParameter pram3 = new DataParameter("@DesktopID", id);
               trans.Execute(strSql, pram3);

               trans.Commit();
           }
           catch (Exception ex)
           {
               // Rollback undoes the statements already run, for example the desktop delete when
               // the settings delete fails, before the exception is passed on.
               trans.Rollback();
               throw ex;
           }
		}
		#endregion

		/// <summary>
		/// Static so that the static DesktopCollection can use it. Each column is cast directly, so
		/// a NULL (DBNull) in any of these columns makes its cast throw InvalidCastException and no
		/// item is returned.
		/// </summary>
		public static DesktopInfo Converting(System.Data.DataRow row)
		{
			DesktopInfo item =null;
			try
			{
				item = new DesktopInfo();
				item.ID = (int)row["ID"];
				item.DesktopName = (string)row["DesktopName"];
				item.SiteName = (string)row["SiteName"];
				item.Title = (string)row["Title"];
				item.Description = (string)row["Description"];
				item.DesktopPath = (string)row["DesktopPath"];
				item.IsHome = (bool)row["IsHome"];
                item.OrderIndex = (int)row["OrderIndex"];
            }
			catch (Exception ex)
			{
                throw ex;
			}
			return item;

		}


		/// <summary>
		/// Returns the desktop with this ID, or null when no row matches.
		/// </summary>
		public DesktopInfo LoadID(int id)
				{
					DesktopInfo item =null;
					try
					{
						DataParameter pram = new DataParameter("@ID", id);

						System.Data.DataTable dt = DataFactory.SelectTable(LOAD_SYS_DESKTOP,pram);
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
        /// Returns null when the site has no desktop of that name; with several matches only the
        /// first row is used.
        /// </summary>
        public DesktopInfo LoadDesktop(string desktopName, string sitename)
        {
            DesktopInfo item = null;
            try
            {
                DataParameter[] prams = {
											new DataParameter("@DesktopName", desktopName),
											new DataParameter("@SiteName", sitename)
										};

                System.Data.DataTable dt = DataFactory.SelectTable(LOAD_SYS_DESKTOP2, prams);
                if (dt.Rows.Count > 0)
                    item = Converting(dt.Rows[0]);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return item;
        }

				
        /// <summary>
        /// Returns the raw table of all desktops without converting or caching it.
        /// </summary>
        public System.Data.DataTable LoadTable()
				{
					System.Data.DataTable dt = DataFactory.SelectTable(LOAD_LIST_SYS_DESKTOP);
					return dt;
				}

        
        #region Cache-aware entities loading

        /// <summary>
        /// Clears IsHome on every page of the site, then sets it on the named page, so at most one
        /// page per site stays marked.
        /// </summary>
        public void SetHomePage(string desktopName, string sitename)
        {
        DataTransaction trans = new DataTransaction();
        try
        {
         trans.BeginTransaction();
         // Both updates run in one transaction, so if the second fails, the old home page is
         // restored instead of the site being left with none.
         string sql="UPDATE SYS_Desktop SET IsHome=0 WHERE SiteName=@SiteName";
         DataParameter pram = new DataParameter("@SiteName",sitename);
         trans.Execute(sql,pram);

         // If no desktop has this name, the site ends with no home page, because the clear above
         // still commits.
         sql="UPDATE SYS_Desktop SET IsHome=1 WHERE DesktopName=@DesktopName AND SiteName=@SiteName";
         DataParameter[] pram2 = { new DataParameter("@DesktopName",desktopName), new DataParameter("@SiteName",sitename) };
         trans.Execute(sql,pram2);

         trans.Commit();
         // Runs only after a successful commit, so a rolled-back change leaves the cached home
         // page name in place.
         PortalUtils.RemoveHomepageDesktopNameCache(sitename);
        }
        catch (Exception ex)
        {
        trans.Rollback();
        throw ex;
        }
        }

        public static string DesktopCollectionCacheKey
        {
            // Fixed key under which DataCache stores the Hashtable built by DesktopCollection.
            get { return "DesktopCollectionCacheKey"; }
        }

        public static void RemoveCache()
        {
            DataCache.RemoveCache(DesktopCollectionCacheKey);
        }

        public static string GetDesktopKey(string desktopName, string sitename)
        {
            // For example, desktop "home" on site "main" gives "desktopkey_main_home".
            return "desktopkey_" + sitename + "_" + desktopName;
        }

        public static Hashtable DesktopCollection
        {
            get
            {
                // A cache hit returns the stored table at once; only a miss reads the database.
                object data = DataCache.GetCache(DesktopCollectionCacheKey);
                if (data != null) return (Hashtable)data;

                // create a new collection
                Hashtable desktopCollection = new Hashtable();
                DataTable dt = DataFactory.SelectTable(LOAD_LIST_SYS_DESKTOP);
                for (int iIndex = 0; iIndex < dt.Rows.Count; iIndex++)
                {
                    DesktopInfo desktop = Converting(dt.Rows[iIndex]);
                    string key = GetDesktopKey(desktop.DesktopName, desktop.SiteName);
                    // Hashtable.Add throws ArgumentException when two rows share a desktop name
                    // and a site name, so such rows stop the whole load.
                    desktopCollection.Add(key, desktop);
                }

                // cache it
                DataCache.SetCache(DesktopCollectionCacheKey, desktopCollection, DataCache.MINUTES_OF_MONTH);
                return desktopCollection;
            }
        }

        #endregion End Cache

		#endregion

    }
}
