/*
 * Reads and writes SYS_Domain rows with parameterised SQL and turns each row into a DomainInfo
 * through Converting. Inserts run either on their own through DataFactory or inside a
 * DataTransaction owned by the caller. Delete removes a domain's SYS_Action rows in the same
 * transaction as the domain itself. CheckExist and LoadByKeyword look rows up by Keyword, so
 * callers can test a keyword before saving it.
 */
using System;
using System.Data;
using System.Web;

namespace cylaria.Core
{
    public class DomainController
    {
        const string INSERT_SYS_DOMAIN =
        "INSERT INTO SYS_Domain (Keyword, ModuleID, Name, Description) " +
        " VALUES (@Keyword, @ModuleID, @Name, @Description)";

        const string UPDATE_SYS_DOMAIN =
        "UPDATE SYS_Domain SET " +
        " Keyword = @Keyword, " +
        " ModuleID = @ModuleID, " +
        " Name = @Name, " +
        " Description = @Description " +
        " WHERE (ID = @ID)";


        const string DELETE_SYS_DOMAIN =
        "DELETE FROM SYS_Domain WHERE (ID = @ID)";

        const string LOAD_SYS_DOMAIN =
        "SELECT * FROM SYS_Domain WHERE (ID = @ID)";

        const string LOAD_LIST_SYS_DOMAIN =
        "SELECT * FROM SYS_Domain";

        public DomainController()
        {
        }

        #region Manual methods

        #region Update, delete processing

        /// <summary>
        /// Runs alone through DataFactory and returns what Execute reports; the domain's ID is not
        /// written.
        /// </summary>
        public int Insert(DomainInfo domain)
        {
            int iResult = 0;
            try
            {
                DataParameter[] prams = {
											new DataParameter("@Keyword", domain.Keyword),
											new DataParameter("@ModuleID", domain.ModuleID),
											new DataParameter("@Name", domain.Name),
											new DataParameter("@Description", domain.Description)
										};
                iResult = DataFactory.Execute(INSERT_SYS_DOMAIN, prams);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iResult;
        }

        /// <summary>
        /// Joins a transaction the caller owns. No begin, commit or rollback happens here, and
        /// exceptions reach the caller unchanged so that it can roll back.
        /// </summary>
        public void Insert(DomainInfo domain, DataTransaction trans)
        {
            DataParameter[] prams = {
											new DataParameter("@Keyword", domain.Keyword),
											new DataParameter("@ModuleID", domain.ModuleID),
											new DataParameter("@Name", domain.Name),
											new DataParameter("@Description", domain.Description)
										};
            trans.Execute(INSERT_SYS_DOMAIN, prams);
        }

        /// <summary>
        /// Updates the row whose ID equals domain.ID; other rows are untouched.
        /// </summary>
        public int Update(DomainInfo domain)
        {
            int iResult = 0;
            try
            {
                DataParameter[] prams = {
											new DataParameter("@Keyword", domain.Keyword),
											new DataParameter("@ModuleID", domain.ModuleID),
											new DataParameter("@Name", domain.Name),
											new DataParameter("@Description", domain.Description),
                                            new DataParameter("@ID", domain.ID)
										};
                iResult = DataFactory.Execute(UPDATE_SYS_DOMAIN, prams);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iResult;
        }

        /// <summary>
        /// Deletes a domain and the SYS_Action rows that point at it by DomainID in one
        /// transaction. The result is always 0, and failures come back as exceptions instead.
        /// </summary>
        public int Delete(int ID)
        {
            DataTransaction trans = new DataTransaction();
            try
            {
                trans.BeginTransaction();
                // The actions are deleted before the domain, and a failure in either statement
                // rolls both back.
                string sql = "delete from SYS_Action WHERE DomainID=@DomainID";
                DataParameter pram = new DataParameter("@DomainID", ID);
                trans.Execute(sql, pram);

                DataParameter pram2 = new DataParameter("@ID", ID);
                trans.Execute(DELETE_SYS_DOMAIN, pram2);
                trans.Commit();
            }
            catch (Exception ex)
            {
                trans.Rollback();
                throw ex;
            }
            return 0;
        }

        #endregion

        /// <summary>
        /// An instance method, unlike DesktopController.Converting. ModuleID is read as a string,
        /// and a NULL or a different type in any column makes that cast throw.
        /// </summary>
        public DomainInfo Converting(System.Data.DataRow row)
        {
            DomainInfo item = null;
            try
            {
                item = new DomainInfo();
                item.ID = (int)row["ID"];
                item.Keyword = (string)row["Keyword"];
                item.ModuleID = (string)row["ModuleID"];
                item.Name = (string)row["Name"];
                item.Description = (string)row["Description"];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return item;

        }


        /// <summary>
        /// Returns null when no domain has this ID.
        /// </summary>
        public DomainInfo Load(int ID)
        {
            DomainInfo item = null;
            try
            {
                DataParameter pram = new DataParameter("@ID", ID);
                System.Data.DataTable dt = DataFactory.SelectTable(LOAD_SYS_DOMAIN, pram);
                if (dt.Rows.Count > 0)
                    item = Converting(dt.Rows[0]);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return item;
        }


        public System.Data.DataTable LoadTable()
        {
            System.Data.DataTable dt = null;
            try
            {
                dt = DataFactory.SelectTable(LOAD_LIST_SYS_DOMAIN);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Counts the rows that have this keyword, leaving out the row with this ID, so an update
        /// can keep its own keyword. For example, with rows 1 "news" and 2 "blog", CheckExist(1,
        /// "news") counts 0 and returns false, while CheckExist(2, "news") counts 1 and returns
        /// true. An id that matches no row checks every row.
        /// </summary>
        public bool CheckExist(int id, string keyword)
        {
            string sql = "select count(id) from SYS_Domain where (ID<>@ID) AND (Keyword=@Keyword)";
            DataParameter[] pram = {	new DataParameter("@ID", id),
											new DataParameter("@Keyword", keyword)};
            object count = DataFactory.ExecuteScalar(sql, pram);
            // A null scalar is treated as no match.
            if (count != null)
            {
                if (Convert.ToInt32(count) > 0)
                    return true;
            }
            return false;

        }

        /// <summary>
        /// Returns the first domain with this keyword, or null when none has it.
        /// </summary>
        public DomainInfo LoadByKeyword(string keyword)
        {
            DomainInfo info = null;
            try
            {

                string sql = "select * from SYS_Domain where (Keyword=@Keyword)";
                DataParameter pram = new DataParameter("@Keyword", keyword);
                System.Data.DataTable dt = DataFactory.SelectTable(sql, pram);
                if (dt.Rows.Count > 0)
                    info = Converting(dt.Rows[0]);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return info;
        }
        #endregion
    }
}
