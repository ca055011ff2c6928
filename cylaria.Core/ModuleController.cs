/*
 * Reads and writes SYS_Module rows by passing SQL constants and DataParameter arrays to the static
 * DataFactory methods or to a caller's DataTransaction. Each parameter name must match an @ name
 * in the SQL text. Delete opens its own DataTransaction and removes a module's actions, domains,
 * module row and settings together. Load turns the first matching row into a ModuleInfo through
 * Converting, while LoadTable returns the raw rows.
 */
using System;
using System.Data;
using System.Web;

// About :
// Module Controller

namespace cylaria.Core
{
	public class ModuleController
	{

	
		#region SQL *** PLEASE DO NOT CHANGE ***
		private const string INSERT_SYS_MODULE = "INSERT INTO SYS_Module (ModuleID, Name, Description) "
			+ " VALUES (@ModuleID, @Name, @Description)"; 
		private const string UPDATE_SYS_MODULE = "UPDATE SYS_Module SET "
			+ " Name = @Name, "
			+ " Description = @Description "
			+ " WHERE (ModuleID = @ModuleID)";
		private const string DELETE_SYS_MODULE = "DELETE FROM SYS_Module WHERE (ModuleID = @ModuleID)";
		private const string LOAD_SYS_MODULE = "SELECT * FROM SYS_Module WHERE (ModuleID = @ModuleID)";
		private const string LOAD_LIST_SYS_MODULE = "SELECT * FROM SYS_Module";
		#endregion 
		public ModuleController() 
		{
		}

		#region Insert Method
		public int Insert(ModuleInfo mod)
		{
			int EffRows = 0;
			try 
			{
				DataParameter[] p = new DataParameter[3];
				p[0] = new DataParameter("@ModuleID",mod.ModuleID);
				p[1] = new DataParameter("@Name",mod.Name);
				p[2] = new DataParameter("@Description",mod.Description);
				EffRows = DataFactory.Execute(INSERT_SYS_MODULE,p);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return EffRows;
		}
		/// <summary>
		/// Runs on the caller's DataTransaction, so committing or rolling back is up to the caller,
		/// and the affected row count is discarded.
		/// </summary>
		public void Insert(ModuleInfo mod, DataTransaction trans)
		{
			DataParameter[] p = new DataParameter[3];
			p[0] = new DataParameter("@ModuleID",mod.ModuleID);
			p[1] = new DataParameter("@Name",mod.Name);
			p[2] = new DataParameter("@Description",mod.Description);
			trans.Execute(INSERT_SYS_MODULE,p);
		}
		#endregion 
		#region Update Method
		public int Update(ModuleInfo mod)
		{
			int EffRows = 0;
			try 
			{
				DataParameter[] p = new DataParameter[3];
				p[0] = new DataParameter("@Name",mod.Name);
				p[1] = new DataParameter("@Description",mod.Description);
				p[2] = new DataParameter("@ModuleID",mod.ModuleID);
				EffRows = DataFactory.Execute(UPDATE_SYS_MODULE,p);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return EffRows;
		}

		#endregion 

		#region Delete Method

		/// <summary>
		/// All four deletions share one transaction, so any failure rolls every table back before
		/// the exception is rethrown. The result is always 0, whatever the row counts.
		/// </summary>
		public int Delete(string ModuleID)
		{
			DataTransaction dt = new DataTransaction ();
			try 
			{
				// Tables action for delete
				//	SYS_Action
				//	SYS_Domain
				//	SYS_Module
				//	SYS_ModSetting
				dt.BeginTransaction ();
				// delete .. SYS_Action
				string sql = "select ID from SYS_domain where ModuleID=@ModuleID";
				DataParameter p1;
				p1 = new DataParameter ("@ModuleID", ModuleID);
				// Domain IDs are read first because SYS_Action rows are matched by DomainID, and
				// those domains are deleted afterwards. A module with domains 3 and 7 gives two
				// SYS_Action deletes, one per domain.
				DataTable dtlist		= dt.Select (sql, p1);
				int i				= 0;
				sql					= "delete from SYS_Action WHERE DomainID=@DomainID";
				int Domain_ID;
				DataParameter p2;
				// Runs zero times when the module has no domains, and the remaining deletes still
				// run.
				while (i < dtlist.Rows.Count)
				{
					Domain_ID		=Convert.ToInt32 (dtlist.Rows[i]["ID"]);
					p2				= new DataParameter ("@DomainID",Domain_ID);
					dt.Execute (sql, p2);
					i++;
				}
				
				// delete SYS_Domain
				sql					= "delete from SYS_Domain WHERE ModuleID=@ModuleID";
				DataParameter p3	= new DataParameter ("@ModuleID", ModuleID);
				dt.Execute (sql, p3);
				
				// delete SYS_Module
				DataParameter p4	= new DataParameter ("@ModuleID", ModuleID);
				dt.Execute (DELETE_SYS_MODULE, p4);
				
				// delete SYS_ModSetting
				sql					= "delete from SYS_ModSetting WHERE ModuleID=@ModuleID";
				DataParameter p5	= new DataParameter ("@ModuleID", ModuleID);
				dt.Execute (sql, p5);
				// Commit also closes and disposes the connection, so this DataTransaction cannot
				// be reused.
				dt.Commit ();
			}
			catch (Exception ex)
			{
				// Rollback closes and disposes the connection as well.
				dt.Rollback ();
				throw ex;
			}
			return 0;
		}
		#endregion 

		#region Converting Method
		public ModuleInfo Converting(DataRow drSYS_Module)
		{
			ModuleInfo objSYS_Module = null;
			try
			{
				objSYS_Module = new ModuleInfo();
				// Each direct string cast throws if the column holds DBNull, for example a module
				// saved with a null Description.
				objSYS_Module.ModuleID = (string)drSYS_Module["ModuleID"];
				objSYS_Module.Name = (string)drSYS_Module["Name"];
				objSYS_Module.Description = (string)drSYS_Module["Description"];
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return objSYS_Module;
		}
		#endregion
		#region Load Method
		/// <summary>
		/// Returns null when no row matches, and uses only the first row if several match.
		/// </summary>
		public ModuleInfo Load(string ModuleID)
		{
			ModuleInfo objSYS_Module = null;
			try
			{
				DataParameter[] p = new DataParameter[1];
				p[0] = new DataParameter("@ModuleID",ModuleID);
				DataTable dtSYS_Module = DataFactory.SelectTable(LOAD_SYS_MODULE,p);
				if (dtSYS_Module.Rows.Count > 0)
					objSYS_Module = Converting(dtSYS_Module.Rows[0]);
				else
					objSYS_Module = null;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return objSYS_Module;
		}
		public DataTable LoadTable()
		{
			DataTable dtSYS_Module = null;
			try
			{
				dtSYS_Module = DataFactory.SelectTable(LOAD_LIST_SYS_MODULE);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return dtSYS_Module;
		}
		#endregion
	}
}
