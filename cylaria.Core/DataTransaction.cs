using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.OracleClient;

namespace cylaria.Core
{
	/// <summary>
	/// Wraps one open connection and one reused command for SQL Server ("sql") or Oracle ("ora");
	/// the platform is read once at construction.
	/// </summary>
	public class DataTransaction
	{
		private const string TABLE_NAME = "onePage";
		private object conn;
		private object cmd;
		private object trans;
		private object da;
		private string strConn;
		private string db_platform ;

		/// <summary>
		/// Construtor to DataTransaction.
		/// </summary>
		public DataTransaction ()
		{
			// Must run first: it fills strConn and db_platform, which the switch below depends on.
			GetConnection ();							// Gets connection.
            		
			// With any other platform string, conn and cmd stay null and later calls do nothing or
			// throw.
			switch (db_platform)
			{
				case "sql" :														// If db type is SQL through "SQL Native".
					conn = new SqlConnection (strConn);								// Assign conn to call SqlConnection class.
					((SqlConnection)conn).Open ();										// Open connection.
					cmd = new SqlCommand ();											// Assign a cmd to call SqlCommand class.
					((SqlCommand)cmd).Connection = (SqlConnection)conn;
					break;
				case "ora" :
					conn = new OracleConnection (strConn);							// Assign conn to call OracleConnection class.
					((OracleConnection)conn).Open ();									// Open connection.
					cmd = new OracleCommand ();									// Assign a cmd to call OracleCommand class.
					((OracleCommand)cmd).Connection = (OracleConnection)conn;
					break;
			}
		}

		/// <summary>
		/// Get connection.
		/// </summary>
		public void GetConnection ()
		{
			DataFactory.GetConnection ();							// Call static method GetConnection from the DataFactory class.
			strConn = DataFactory.ConnectionString;				// Assign a value connection to the strConn.
			db_platform = DataFactory.DBPlatform;				// Assign a value DBvendor to the db_platform.
		}

		/// <summary>
		/// To begin transaction.
		/// </summary>
		public void BeginTransaction ()
		{
			// Binds the transaction to the shared command, so every later Execute, Select or
			// LoadPage on this object runs inside it. Without this call, Commit and Rollback have
			// no transaction to act on.
			switch (db_platform)
			{
				case "sql" :													// It checks database type that are SQL native.
					trans = ((SqlConnection)conn).BeginTransaction ();				// Assign a value conn begin transection to the trans.
					((SqlCommand)cmd).Transaction = (SqlTransaction)trans;
					break;
				case "ora" :
					trans = ((OracleConnection)conn).BeginTransaction ();			// Assign a value conn begin transection to the trans.
					((OracleCommand)cmd).Transaction = (OracleTransaction)trans;
					break;
			}
		}

		/// <summary>
		/// To execute SQL. 
		/// </summary>
		/// <param name="strSQL">Sql statement.</param>
		/// <returns>Int.</returns>
		public int Execute (string strSQL) 
		{
			int EffRows = 0;								// Changed rows from execute SQL statement.	

			// Parameters are cleared on each call because one command object is shared by every
			// call on this instance.
			switch (db_platform)									
			{
				case "sql" :
					
					((SqlCommand)cmd).Parameters.Clear();
					((SqlCommand)cmd).CommandType = CommandType.Text;
					((SqlCommand)cmd).CommandText = strSQL;
					EffRows = ((SqlCommand)cmd).ExecuteNonQuery();
					break;
				case "ora":
					((OracleCommand)cmd).Parameters.Clear();
					((OracleCommand)cmd).CommandType = CommandType.Text;
					((OracleCommand)cmd).CommandText = strSQL;
					EffRows = ((OracleCommand)cmd).ExecuteNonQuery();
					break;
			}
			return EffRows;											// Return changed rows from execute SQL statement.
		}
		// End Public Sub function ExecuteSQL.
		
		/// <summary>
		/// To execute SQL. 
		/// </summary>
		/// <param name="strSQL">Sql statement.</param>
		/// <param name="param">Parameters.</param>
		/// <returns>Int.</returns>
		public int Execute (string strSQL, DataParameter param) 
		{
			int EffRows = 0;								// Changed rows from execute SQL statement.
	
			switch (db_platform)							// It checks database type.
			{
				case "sql" :
					((SqlCommand)cmd).Parameters.Clear();
					((SqlCommand)cmd).CommandType = CommandType.Text;
					((SqlCommand)cmd).CommandText = strSQL;	
					// NText parameters are sized explicitly; other values let SqlParameter infer
					// the type from the value.
					if(param.NText)
					{
						SqlParameter p1 = new SqlParameter();
						p1.ParameterName = param.ParameterName;
						p1.SqlDbType	 = SqlDbType.NText;
						p1.Size			 = DataFactory.LengNText;
						p1.Value		 = param.Value.ToString();
						((SqlCommand)cmd).Parameters.Add(p1);
					}
					else
						((SqlCommand)cmd).Parameters.Add (new SqlParameter (param.ParameterName, param.Value));
					EffRows = ((SqlCommand)cmd).ExecuteNonQuery();
					break;
				// The Oracle branches of Execute never apply the NText flag; like Select and
				// LoadPage they convert "@" to ":".
				case "ora" :
					((OracleCommand)cmd).Parameters.Clear();
					((OracleCommand)cmd).CommandType = CommandType.Text;
					((OracleCommand)cmd).CommandText = strSQL.Replace("@",":");
					param.ParameterName = param.ParameterName.Replace("@",":");
					((OracleCommand)cmd).Parameters.Add (new OracleParameter (param.ParameterName, param.Value));
					EffRows = ((OracleCommand)cmd).ExecuteNonQuery();
					break;
			}
			return EffRows;											// Return.
		}
		// End Public Sub function Execute

		/// <summary>
		/// To execute SQL. 
		/// </summary>
		/// <param name="strSQL">Sql statement.</param>
		/// <param name="param">Parameters.</param>
		/// <returns>Int.</returns>
		public int Execute (string strSQL, DataParameter[] param) 
		{
			int EffRows = 0;								// Changed rows from execute SQL statement.

			switch (db_platform)							// It checks database type.
			{
				case "sql" :
					((SqlCommand)cmd).Parameters.Clear();
					((SqlCommand)cmd).CommandType = CommandType.Text;
					((SqlCommand)cmd).CommandText = strSQL;
					for (int i =0;i< param.Length;i++)
					{
						if(param[i].NText)
						{
							SqlParameter p1 = new SqlParameter();
							p1.ParameterName = param[i].ParameterName;
							p1.SqlDbType	 = SqlDbType.NText;
							p1.Size			 = DataFactory.LengNText;
							p1.Value		 = param[i].Value.ToString();
							((SqlCommand)cmd).Parameters.Add(p1);
						}
						else
							((SqlCommand)cmd).Parameters.Add (new SqlParameter (param[i].ParameterName, param[i].Value));
					}
					EffRows = ((SqlCommand)cmd).ExecuteNonQuery();
					break;
				case "ora" :
					((OracleCommand)cmd).Parameters.Clear();
					((OracleCommand)cmd).CommandType = CommandType.Text;
					((OracleCommand)cmd).CommandText = strSQL.Replace("@",":");

					for (int i =0;i< param.Length;i++)
					{
						param[i].ParameterName = param[i].ParameterName.Replace("@",":");
						((OracleCommand)cmd).Parameters.Add (new OracleParameter (param[i].ParameterName, param[i].Value));
					}
					EffRows = ((OracleCommand)cmd).ExecuteNonQuery();
					break;

			}
			return EffRows;			// Return.
		}
		// End Public Sub function Execute

		/// <summary>
		/// To select data command from table.
		/// </summary>
		/// <param name="strSQL">Select command.</param>
		/// <returns>DataTable</returns>
		public DataTable Select (string strSQL) 
		{
			DataTable dt = new DataTable ();			

			switch (db_platform)
			{
				case "sql" :
						((SqlCommand)cmd).Parameters.Clear();
						((SqlCommand)cmd).CommandType = CommandType.Text;
						((SqlCommand)cmd).CommandText = strSQL;	   
						da = new SqlDataAdapter ();	
						((SqlDataAdapter)da).SelectCommand = (SqlCommand)cmd;	
						((SqlDataAdapter)da).Fill(dt);
					break;
				case "ora" :
					((OracleCommand)cmd).Parameters.Clear();
					((OracleCommand)cmd).CommandType = CommandType.Text;
					((OracleCommand)cmd).CommandText = strSQL.Replace("@",":");	   
					da = new OracleDataAdapter ();	
				((OracleDataAdapter)da).SelectCommand = (OracleCommand)cmd;	
						((OracleDataAdapter)da).Fill(dt);
					break;
			}
			return dt;
		}
		/// <summary>
		/// To select data command from table with parameter.
		/// </summary>
		/// <param name="strSQL">Select command.</param>
		/// <param name="param">Values of parameter.</param>
		/// <returns>DataTable</returns>
		public DataTable Select (string strSQL, DataParameter param) 
		{
			DataTable dt = new DataTable ();				// Fill in the result that get from Select to the dt can new DataTable.

			switch (db_platform)
			{
				case "sql" :
						((SqlCommand)cmd).Parameters.Clear();
						((SqlCommand)cmd).CommandType = CommandType.Text;
						((SqlCommand)cmd).CommandText = strSQL;	 
						((SqlCommand)cmd).Parameters.Add (new SqlParameter (param.ParameterName, param.Value));
						da = new SqlDataAdapter ();		// Create dataAdapter.
						((SqlDataAdapter)da).SelectCommand = (SqlCommand)cmd;		// Select com == cmd.
						((SqlDataAdapter)da).Fill(dt);			// Fill table from dataset.
					break;
				case "ora" :
					((OracleCommand)cmd).Parameters.Clear();
					((OracleCommand)cmd).CommandType = CommandType.Text;
					((OracleCommand)cmd).CommandText = strSQL.Replace("@",":");	 
					// This renames the caller's DataParameter in place, so after the call its name
					// starts with ":".
					param.ParameterName = param.ParameterName.Replace("@",":");
					((OracleCommand)cmd).Parameters.Add (new OracleParameter (param.ParameterName, param.Value));
					da = new OracleDataAdapter ();		// Create dataAdapter.
					((OracleDataAdapter)da).SelectCommand = (OracleCommand)cmd;		// Select com == cmd.
					((OracleDataAdapter)da).Fill(dt);			// Fill table from dataset.
					break;
			}
			return dt;
		}
		// End Public DataTable function Select, with DataParameter as parameter.

		/// <summary>
		/// To select data command from table with parameter.
		/// </summary>
		/// <param name="strSQL">Select command.</param>
		/// <param name="param">Values of parameter.</param>
		/// <returns>DataTable</returns>
		public DataTable Select (string strSQL, DataParameter[] param) 
		{
			DataTable dt = new DataTable ();							// Fill in the result that get from Select to the dt can new DataTable.

			switch (db_platform)
			{
				case "sql" :
					((SqlCommand)cmd).Parameters.Clear();
					((SqlCommand)cmd).CommandType = CommandType.Text;
					((SqlCommand)cmd).CommandText = strSQL;	  
					for (int i = 0; i < param.Length; i ++)
						((SqlCommand)cmd).Parameters.Add (new SqlParameter (param[i].ParameterName, param[i].Value));
					da = new SqlDataAdapter ();		// Create dataAdapter.
					((SqlDataAdapter)da).SelectCommand = (SqlCommand)cmd;		// Select com == cmd.
					((SqlDataAdapter)da).Fill(dt);						// Fill table from dataset.
					break;
				case "ora" :
					((OracleCommand)cmd).Parameters.Clear();
					((OracleCommand)cmd).CommandType = CommandType.Text;
					((OracleCommand)cmd).CommandText = strSQL.Replace("@",":");	  
					for (int i = 0; i < param.Length; i ++)
					{
						// Each caller-owned parameter is renamed in place in the same way.
						param[i].ParameterName = param[i].ParameterName.Replace("@",":");
						((OracleCommand)cmd).Parameters.Add (new OracleParameter (param[i].ParameterName, param[i].Value));
					}
					da = new OracleDataAdapter ();		// Create dataAdapter.
			((OracleDataAdapter)da).SelectCommand = (OracleCommand)cmd;		// Select com == cmd.
					((OracleDataAdapter)da).Fill(dt);						// Fill table from dataset.

					break;
			}
			return dt;
		}
		// End Public DataTable function Select, with DataParameter as array parameter.

		/// <summary>
		/// To load page.
		/// </summary>
		/// <param name="strSQL"></param>
		/// <param name="startRecord"></param>
		/// <param name="page_size"></param>
		/// <returns></returns>
		public DataTable LoadPage (string strSQL, int startRecord, int page_size) 
		{
			DataSet ds = new DataSet ();												// Make a new DataSet object ds.

			switch (db_platform)
			{
				case "sql" :
					((SqlCommand)cmd).Parameters.Clear();
					((SqlCommand)cmd).CommandType = CommandType.Text;
					((SqlCommand)cmd).CommandText = strSQL;	 
					da = new SqlDataAdapter ();											// Create dataAdapter.
					((SqlDataAdapter)da).SelectCommand = (SqlCommand)cmd;											// Select com == cmd.
					((SqlDataAdapter)da).Fill(ds, startRecord, page_size, TABLE_NAME);				// Fill data to dataset.
					break;
				case "ora" :
					((OracleCommand)cmd).Parameters.Clear();
					((OracleCommand)cmd).CommandType = CommandType.Text;
					((OracleCommand)cmd).CommandText = strSQL.Replace("@",":");	 
					da = new OracleDataAdapter ();											// Create dataAdapter.
					((OracleDataAdapter)da).SelectCommand = (OracleCommand)cmd;											// Select com == cmd.
					((OracleDataAdapter)da).Fill(ds, startRecord, page_size, TABLE_NAME);				// Fill data to dataset.
					break;
			}
			// The fill always creates the "onePage" table, so Tables[0] exists even when the page
			// is empty.
			return ds.Tables[0];
		}
		// End Public Sub function LoadPage. 
		/// <summary>
		/// To load page.
		/// </summary>
		/// <param name="strSQL"></param>
		/// <param name="startRecord"></param>
		/// <param name="page_size"></param>
		/// <param name="param"></param>
		/// <returns></returns>
		public DataTable LoadPage (string strSQL, int startRecord, int page_size, DataParameter param) 
		{
			DataSet ds = new DataSet ();								// Make a new DataSet object ds.

			switch (db_platform)
			{
				case "sql" :
					((SqlCommand)cmd).Parameters.Clear();
					((SqlCommand)cmd).CommandType = CommandType.Text;
					((SqlCommand)cmd).CommandText = strSQL;	  
					((SqlCommand)cmd).Parameters.Add (new SqlParameter (param.ParameterName, param.Value));
					da = new SqlDataAdapter ();							// Create dataAdapter.
					((SqlDataAdapter)da).SelectCommand = (SqlCommand)cmd;							// Select com == cmd.
					((SqlDataAdapter)da).Fill(ds, startRecord, page_size, TABLE_NAME);			// Fill data to dataset.
					break;
				case "ora" :
					((OracleCommand)cmd).Parameters.Clear();
					((OracleCommand)cmd).CommandType = CommandType.Text;
					((OracleCommand)cmd).CommandText = strSQL.Replace("@",":");	 
					param.ParameterName = param.ParameterName.Replace("@",":");
					((OracleCommand)cmd).Parameters.Add (new OracleParameter (param.ParameterName, param.Value));
					da = new OracleDataAdapter ();							// Create dataAdapter.
					((OracleDataAdapter)da).SelectCommand = (OracleCommand)cmd;							// Select com == cmd.
					((OracleDataAdapter)da).Fill(ds, startRecord, page_size, TABLE_NAME);			// Fill data to dataset.
					break;
			}
			return ds.Tables[0];
		}
		// End Public Sub function Public DataTable LoadPage , with DataParameter as parameter.

		/// <summary>
		/// To load page.
		/// </summary>
		/// <param name="strSQL"></param>
		/// <param name="startRecord"></param>
		/// <param name="page_size"></param>
		/// <param name="param"></param>
		/// <returns></returns>
		public DataTable LoadPage (string strSQL, int startRecord, int page_size, DataParameter[] param) 
		{
			DataSet ds = new DataSet ();				// Make a new DataSet object ds.

			switch (db_platform)
			{
				case "sql" :
					((SqlCommand)cmd).Parameters.Clear();
					((SqlCommand)cmd).CommandType = CommandType.Text;
					((SqlCommand)cmd).CommandText = strSQL;	  
					for (int i = 0; i < param.Length; i ++)
						((SqlCommand)cmd).Parameters.Add (new SqlParameter (param[i].ParameterName, param[i].Value));
					da = new SqlDataAdapter ();				// Create dataAdapter.
					((SqlDataAdapter)da).SelectCommand = (SqlCommand)cmd;				// Select com == cmd.
					((SqlDataAdapter)da).Fill(ds, startRecord, page_size, TABLE_NAME);	// Fill data to dataset.
					break;
				case "ora" :
					((OracleCommand)cmd).Parameters.Clear();
					((OracleCommand)cmd).CommandType = CommandType.Text;
					((OracleCommand)cmd).CommandText = strSQL.Replace("@",":");	 
					for (int i = 0; i < param.Length; i ++)
					{
						param[i].ParameterName = param[i].ParameterName.Replace("@",":");
						((OracleCommand)cmd).Parameters.Add (new OracleParameter (param[i].ParameterName, param[i].Value));
					}
					da = new OracleDataAdapter ();				// Create dataAdapter.
					((OracleDataAdapter)da).SelectCommand = (OracleCommand)cmd;				// Select com == cmd.
					((OracleDataAdapter)da).Fill(ds, startRecord, page_size, TABLE_NAME);	// Fill data to dataset.
					break;
			}
			return ds.Tables[0];
		}
		// End Public Sub function Public DataTable LoadPage, with DataParameter[] as array parameter.

		/// <summary>
		/// To commit.
		/// </summary>
		public void Commit () 
		{
			switch (db_platform)
			{
				case "sql" :
					((SqlTransaction)trans).Commit();
					break;
				case "ora" :
					((OracleTransaction)trans).Commit();
					break;
			}

			// Commit ends the object's life: the connection is closed and disposed, and later
			// calls fail.
			CloseConnection ();
			Dispose ();
		}
		// End Public Sub function Commit.

		/// <summary>
		/// To Rollback.
		/// </summary>
		public void Rollback () 
		{
			switch (db_platform)
			{
				case "sql" :
					((SqlTransaction)trans).Rollback();
					break;
				case "ora" :
					((OracleTransaction)trans).Rollback();
					break;
			}
			CloseConnection ();
			Dispose ();
		}
		// End Public Sub function Rollback.

		/// <summary>
		/// To CloseConnection.
		/// </summary>
		public void CloseConnection () 
		{
			switch (db_platform)
			{
				case "sql" :
					((SqlConnection)conn).Close();
					break;
				case "ora" :
					((OracleConnection)conn).Close();
					break;
			}
		}
		// End Public Sub function Close.

		/// <summary>
		/// To Dispose.
		/// </summary>
		public void Dispose () 
		{
			// The transaction object itself is not disposed here, only the command and the
			// connection.
			switch (db_platform)
			{
				case "sql" :
					((SqlCommand)cmd).Dispose ();
					((SqlConnection)conn).Dispose ();
					break;
				case "ora" :
					((OracleCommand)cmd).Dispose ();
					((OracleConnection)conn).Dispose ();
					break;
			}
		}
		// End..
	}
}
