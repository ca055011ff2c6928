/*
 * Reads and writes rows of the SYS_Action table and maps each row to an ActionInfo object. The SQL
 * is held in constants and run through DataFactory with named parameters, except the keyword
 * query, which LoadByKeyword builds itself. Load and LoadByKeyword share Converting to turn a
 * DataRow into an ActionInfo, and both return null when no row matches. One Insert overload runs
 * inside a DataTransaction supplied by the caller; the other statements run on their own.
 */
using System;
using System.Data;

namespace cylaria.Core
{
	/// <summary>
	/// Summary description for __ClassName.
	/// </summary>
	public class ActionController
	{
		#region SQL
		/// <summary>
		/// The insert names no ID column, so the new row's ID comes from the database, not from
		/// action.ID.
		/// </summary>
		private const string INSERT_SYS_ACTION				="INSERT INTO SYS_Action (Keyword, DomainID, ControlPath, SettingPath, IsView) " +
																" VALUES (@Keyword, @DomainID, @ControlPath, @SettingPath, @IsView)";
		
		private const string UPDATE_SYS_ACTION				="UPDATE SYS_Action SET " +
																" Keyword = @Keyword, " +
																" DomainID = @DomainID, " +
																" ControlPath = @ControlPath, " +
																" SettingPath = @SettingPath, " +
																" IsView = @IsView " +
																" WHERE (ID = @ID)";

		private const string DELETE_SYS_ACTION				="DELETE FROM SYS_Action WHERE (ID = @ID)";
		private const string LOAD_SYS_ACTION				="SELECT * FROM SYS_Action WHERE (ID = @ID)";					
		private const string LOAD_LIST_SYS_ACTION			="SELECT * FROM SYS_Action";
		#endregion
		
		#region Contructor & Destructor
		public ActionController()
		{
		}
		#endregion
		
		#region Insert, update, delete data
		public int Insert(ActionInfo action)
		{
			int rtn=0;
			try
			{
				DataParameter[] params_list=new DataParameter[5];
			
				params_list[0]=new DataParameter("@Keyword",action.Keyword);
				params_list[1]=new DataParameter("@DomainID",action.DomainID);
				params_list[2]=new DataParameter("@ControlPath",action.ControlPath);
				params_list[3]=new DataParameter("@SettingPath",action.SettingPath);
				params_list[4]=new DataParameter("@IsView",action.IsView);

				// rtn takes whatever DataFactory.Execute returns; any exception is rethrown, so
				// the initial 0 is returned only when Execute itself returns 0.
				rtn =DataFactory.Execute(INSERT_SYS_ACTION,params_list);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return rtn;
		}
		/// <summary>
		/// Runs the same insert through the given transaction. This method neither commits nor
		/// rolls back and returns nothing, so a caller that needs the new ID has to read it on the
		/// same transaction, as PortalUtils.GetNextIdentity does.
		/// </summary>
		public void Insert(ActionInfo action, DataTransaction trans)
		{
			DataParameter[] params_list=new DataParameter[5];
			
			params_list[0]=new DataParameter("@Keyword",action.Keyword);
			params_list[1]=new DataParameter("@DomainID",action.DomainID);
			params_list[2]=new DataParameter("@ControlPath",action.ControlPath);
			params_list[3]=new DataParameter("@SettingPath",action.SettingPath);
			params_list[4]=new DataParameter("@IsView",action.IsView);

			trans.Execute(INSERT_SYS_ACTION,params_list);
		}
		public int Update(ActionInfo action)
		{
			int rtn=0;
			try
			{
				// Six parameters: the five columns plus @ID for the WHERE clause. action.ID must
				// hold the key of an existing row; the 0 of a fresh ActionInfo matches no row
				// unless a row has ID 0.
				DataParameter[] params_list=new DataParameter[6];

				params_list[0]=new DataParameter("@Keyword",action.Keyword);
				params_list[1]=new DataParameter("@DomainID",action.DomainID);
				params_list[2]=new DataParameter("@ControlPath",action.ControlPath);
				params_list[3]=new DataParameter("@SettingPath",action.SettingPath);
				params_list[4]=new DataParameter("@IsView",action.IsView);
				params_list[5]=new DataParameter("@ID",action.ID);
				
				rtn =DataFactory.Execute(UPDATE_SYS_ACTION,params_list);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return rtn;
		}
		public int Delete(int ID)
		{
			int rtn=0;
			try
			{
				DataParameter[] params_list=new DataParameter[1];
				params_list[0]=new DataParameter("@ID",ID);

				rtn =DataFactory.Execute(DELETE_SYS_ACTION,params_list);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return rtn;
		}
		#endregion
		#region Convert data row to model object

		/// <summary>
		/// Each column except IsView is cast directly, so a DBNull in ID, Keyword, DomainID,
		/// ControlPath or SettingPath throws InvalidCastException. IsView goes through
		/// Convert.ToBoolean, which accepts a bool or a number such as 1.
		/// </summary>
		public ActionInfo Converting(System.Data.DataRow row)
		{
			ActionInfo action=null;
			try
			{
				action=new ActionInfo();
				action.ID=(int) row["ID"];
				action.Keyword=(string)row["Keyword"];
				action.DomainID=(int)row["DomainID"];
				action.ControlPath=(string)row["ControlPath"];
				action.SettingPath=(string)row["SettingPath"];
				action.IsView=Convert.ToBoolean(row["IsView"]);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return action;
		}
		#endregion
		public ActionInfo Load(int ID)
		{
			ActionInfo action=null;;
			try
			{
				DataParameter[] params_list=new DataParameter[1];
				params_list[0]=new DataParameter("@ID",ID);

				DataTable table=DataFactory.SelectTable(LOAD_SYS_ACTION,params_list);
				// Only the first row is used; an empty table leaves action null.
				if(table.Rows.Count>0) action=Converting(table.Rows[0]);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return action;
		}
		/// <summary>
		/// Returns every SYS_Action row as a raw DataTable, without converting the rows to
		/// ActionInfo.
		/// </summary>
		public DataTable LoadTable()
		{
			DataTable dt=null;
			try
			{
				dt=DataFactory.SelectTable(LOAD_LIST_SYS_ACTION);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return dt;
		}

		public ActionInfo LoadByKeyword(string keyword)
		{
			ActionInfo action=null;;
			try
			{
				string script="SELECT * FROM SYS_Action where Keyword=@Keyword";
				DataParameter param=new DataParameter("@Keyword",keyword);
				DataTable tbl=DataFactory.SelectTable(script,param);
				// If several rows share the keyword, the first row the database returns is used,
				// and with no ORDER BY that row is not fixed.
				if(tbl.Rows.Count>0) action=Converting(tbl.Rows[0]);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return action;
		}
	}
}
