/*
 * Runs SQL text or stored procedures against SQL Server or Oracle for an ASP.NET application and
 * hands back affected-row counts, scalars or DataTables. Every database method first calls
 * GetConnection, which fills the static connection string and platform fields from Application
 * state or, failing that, from AppSettings; RefreshConnection empties both stores so the next call
 * reads the configuration again. Each method then opens its own connection in a using block, binds
 * any DataParameter values by name, runs the command and returns the result. Text commands switch
 * between SqlClient and OracleClient on the platform string, while the stored-procedure methods
 * use SqlClient whatever the platform. NormalizeLikeString prepares user text for a LIKE pattern.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Data.OracleClient;
using System.Web.Configuration;

namespace cylaria.Core
{
	/// <summary>
	/// All members are static, so the two cached fields below are shared by every request served by
	/// the application domain.
	/// </summary>
	public class DataFactory
	{
		
		/// <summary>
		/// Holds the cached connection string. GetConnection fills it and RefreshConnection resets
		/// it to "", which is the value GetConnection treats as not yet loaded.
		/// </summary>
		private static string strConn = "";
		/// <summary>
		/// Holds the provider selector. The switch statements compare it exactly, so only the
		/// lowercase values "sql" and "ora" select a provider.
		/// </summary>
		private static string db_platform = "";
		/// <summary>
		/// 1073741823 is 2^30 − 1, the largest character count an ntext value can hold. The Execute
		/// overloads use it as the Size of parameters flagged NText.
		/// </summary>
		private const int len_ntext = 1073741823;	//max length

		#region (properties)
		/// <summary>
		/// Returns the cached field without loading it. It reads "" until GetConnection has run,
		/// whether called directly or through any database method.
		/// </summary>
		public static string ConnectionString
		{
			get { return strConn; }
		}

		public static string DBPlatform
		{
			get { return db_platform; }
		}

		/// <summary>
		/// Exposes the same 2^30 − 1 limit that the Execute overloads use for NText parameters.
		/// </summary>
		public static int LengNText
		{
			get { return len_ntext; }
		}
		#endregion

		/// <summary>
		/// Needs a live HttpContext.Current, because it reads and writes Application state. Every
		/// database method calls it first, so a value placed in Application by any request reaches
		/// the static fields on the next call.
		/// </summary>
		public static void GetConnection()
		{			
			// Application state takes priority over the static fields; after RefreshConnection
			// both are empty, so config is read again.
			if (HttpContext.Current.Application["ConnectionString"] != null)
				strConn = HttpContext.Current.Application["ConnectionString"].ToString();

			if (HttpContext.Current.Application["db_platform"] != null)
				db_platform = HttpContext.Current.Application["db_platform"].ToString();

			// A null from AppSettings (missing key) leaves strConn null and stores null in
			// Application; null is not "", so later calls do not read the config file again.
			if (strConn == "")
			{
				strConn = WebConfigurationManager.AppSettings["ConnectionString"];
                HttpContext.Current.Application["ConnectionString"] = strConn;
			}

			// db_platform starts empty, so with no Application entry the config key is read;
			// "sql" stays the default when config has none.
			if (db_platform == "")
			{
				db_platform = WebConfigurationManager.AppSettings["db_platform"] ?? "sql";
				HttpContext.Current.Application["db_platform"] = db_platform;
			}
		}

		/// <summary>
		/// Refresh Conexion
		/// </summary>
		public static void RefreshConnection()
		{
			// Clears Application state and the static fields, so GetConnection rereads config.
			HttpContext.Current.Application["ConnectionString"] = null;
			HttpContext.Current.Application["db_platform"] = null;
			// The fields are reset as well as Application, because GetConnection copies
			// Application values into the fields only when those entries are non-null. With the
			// fields left alone, the old values would survive the refresh.
			strConn = "";
			db_platform = "";
		}

		#region (methods)

		/// <summary>
		/// Runs strSQL exactly as given and returns the count from ExecuteNonQuery. When the
		/// platform is neither "sql" nor "ora", no case matches, nothing runs and 0 is returned.
		/// Any literal values built into the text must already be escaped by the caller.
		/// </summary>
		public static int Execute(string strSQL)
		{
			int retorno = 0;
			try
			{
				GetConnection();
				// A string switch is case-sensitive. For example, "SQL" or "Ora" in the
				// configuration falls through every case.
				switch (db_platform)
				{
					case "sql":					
						using (SqlConnection SqlCnn = new SqlConnection(strConn))
						{
							SqlCnn.Open();
							SqlCommand SqlCmd = new SqlCommand(strSQL,SqlCnn);
							retorno = SqlCmd.ExecuteNonQuery();						
							// On an exception the using block still closes the connection.
							SqlCnn.Close();
						}
						break;
					case "ora":
						using (OracleConnection OraCnn = new OracleConnection(strConn))
						{
							OraCnn.Open();                        
							OracleCommand OraCmd = new OracleCommand(strSQL, OraCnn);
							retorno = OraCmd.ExecuteNonQuery();
							OraCnn.Close();
						}
                        break;
				}
			}
			catch(Exception ex)
			{
				throw(ex);
			}
			return retorno;
		}

		/// <summary>
		/// Binds one named parameter. On the SQL Server path, the NText flag decides whether the
		/// parameter is typed explicitly; otherwise the provider infers the type from the value.
		/// param must be non-null.
		/// </summary>
		public static int Execute(string strSQL, DataParameter param)
		{
			int retorno = 0;
			try
			{
				GetConnection();
				switch (db_platform)
				{
					case "sql":
						using (SqlConnection SqlCnn = new SqlConnection(strConn))
						{
							SqlCnn.Open();
							SqlCommand SqlCmd = new SqlCommand(strSQL, SqlCnn);
							// For NText the value goes through ToString, so param.Value must be
							// non-null here. The parameter is then sent as ntext with Size
							// 1073741823 rather than with an inferred type.
							if (param.NText)
							{
								SqlParameter sqlParameter = new SqlParameter();
								sqlParameter.ParameterName = param.ParameterName;
	                            sqlParameter.SqlDbType = SqlDbType.NText;
								sqlParameter.Size = len_ntext;
								sqlParameter.Value = param.Value.ToString();
								SqlCmd.Parameters.Add(sqlParameter);
							}
							else
								SqlCmd.Parameters.Add(new SqlParameter(param.ParameterName, param.Value));
	                        retorno = SqlCmd.ExecuteNonQuery();						
							SqlCnn.Close();
						}
						break;
					case "ora":
						using (OracleConnection OraCnn = new OracleConnection(strConn))
						{
							OraCnn.Open();                        
							OracleCommand OraCmd = new OracleCommand(strSQL, OraCnn);
	                        // The Oracle path does not read the NText flag, so the value's type is
	                        // always inferred.
	                        OraCmd.Parameters.Add(new OracleParameter(param.ParameterName, param.Value));
							retorno = OraCmd.ExecuteNonQuery();
							OraCnn.Close();
						}
						break;
				}
			}
			catch(Exception ex)
			{
				throw(ex);
			}
			return retorno;
		}

		/// <summary>
		/// param must be non-null. An empty array runs the command with no parameters. Elements are
		/// added in array order, and the NText check is made for each element on its own.
		/// </summary>
		public static int Execute(string strSQL, DataParameter[] param)
		{
			int retorno = 0;
			try
			{
				GetConnection();
				switch (db_platform)
				{
					case "sql":
						using (SqlConnection SqlCnn = new SqlConnection(strConn))
						{
							SqlCnn.Open();
							SqlCommand SqlCmd = new SqlCommand(strSQL, SqlCnn);
							for(int i=0; i<param.Length; i++)
							{
								// Same per-element rule as the single-parameter overload: a
								// flagged element needs a non-null Value because of the ToString
								// call.
								if (param[i].NText)
								{
									SqlParameter sqlParameter = new SqlParameter();
									sqlParameter.ParameterName = param[i].ParameterName;
	                                sqlParameter.SqlDbType = SqlDbType.NText;
									sqlParameter.Size = len_ntext;  
									sqlParameter.Value = param[i].Value.ToString();
									SqlCmd.Parameters.Add(sqlParameter);
								}
								else
									SqlCmd.Parameters.Add(new SqlParameter(param[i].ParameterName, param[i].Value));
							}                        
	                        retorno = SqlCmd.ExecuteNonQuery();						
							SqlCnn.Close();
						}
						break;
					case "ora":
						using (OracleConnection OraCnn = new OracleConnection(strConn))
						{
							OraCnn.Open();                        
							OracleCommand OraCmd = new OracleCommand(strSQL, OraCnn);
							for(int i=0; i<param.Length; i++)
								OraCmd.Parameters.Add(new OracleParameter(param[i].ParameterName, param[i].Value));
							retorno = OraCmd.ExecuteNonQuery();
							OraCnn.Close();
						}
                        break;
				}
			}
			catch(Exception ex)
			{
				throw(ex);
			}
			return retorno;
		}

		/// <summary>
		/// Returns the first column of the first row, or null when the query yields no rows. It
		/// also returns null when the platform matches neither case, since retorno keeps its
		/// initial value.
		/// </summary>
		public static object ExecuteScalar(string strSQL)
		{
			object retorno = null;
			try
			{
				GetConnection();
				switch (db_platform)
				{
					case "sql":					
						using (SqlConnection SqlCnn = new SqlConnection(strConn))
						{
							SqlCnn.Open();
							SqlCommand SqlCmd = new SqlCommand(strSQL,SqlCnn);
							retorno = SqlCmd.ExecuteScalar();						
							SqlCnn.Close();
						}
						break;
					case "ora":
						using (OracleConnection OraCnn = new OracleConnection(strConn))
						{
							OraCnn.Open();                      
							OracleCommand OraCmd = new OracleCommand(strSQL, OraCnn);
							retorno = OraCmd.ExecuteScalar();
							OraCnn.Close();
						}
                        break;
				}
			}
			catch(Exception ex)
			{
				throw(ex);
			}
			return retorno;
		}

		public static object ExecuteScalar(string strSQL, DataParameter param)
		{
			object retorno = null;
			try
			{
				GetConnection();
				switch (db_platform)
				{
					case "sql":
						using (SqlConnection SqlCnn = new SqlConnection(strConn))
						{
							SqlCnn.Open();
							SqlCommand SqlCmd = new SqlCommand(strSQL,SqlCnn);
							// Unlike Execute, this overload does not read the NText flag, so the
							// parameter type is always inferred from the value.
							SqlCmd.Parameters.Add(new SqlParameter(param.ParameterName, param.Value));
							retorno = SqlCmd.ExecuteScalar();						
							SqlCnn.Close();
						}
						break;
					case "ora":
						using (OracleConnection OraCnn = new OracleConnection(strConn))
						{
							OraCnn.Open();                    
							OracleCommand OraCmd = new OracleCommand(strSQL, OraCnn);
							OraCmd.Parameters.Add(new OracleParameter(param.ParameterName, param.Value));
	                        retorno = OraCmd.ExecuteScalar();
							OraCnn.Close();
						}
                        break;
				}
			}
			catch(Exception ex)
			{
				throw(ex);
			}
			return retorno;
		}

		public static object ExecuteScalar(string strSQL, DataParameter[] param)
		{
			object retorno = null;
			try
			{
				GetConnection();
				switch (db_platform)
				{
					case "sql":						
						using (SqlConnection SqlCnn = new SqlConnection(strConn))
						{
							SqlCnn.Open();
							SqlCommand SqlCmd = new SqlCommand(strSQL,SqlCnn);
							// Each element is bound by name with an inferred type. An empty array
							// adds nothing, and a null array throws when Length is read.
							for(int i=0; i<param.Length; i++)
								SqlCmd.Parameters.Add(new SqlParameter(param[i].ParameterName, param[i].Value));                        
	                        retorno = SqlCmd.ExecuteScalar();						
							SqlCnn.Close();
						}
						break;
					case "ora":
						using (OracleConnection OraCnn = new OracleConnection(strConn))
						{
							OraCnn.Open();                       
							OracleCommand OraCmd = new OracleCommand(strSQL, OraCnn);
							for(int i=0; i<param.Length; i++)
								OraCmd.Parameters.Add(new OracleParameter(param[i].ParameterName, param[i].Value));
	                        retorno = OraCmd.ExecuteScalar();
							OraCnn.Close();
						}
                        break;
				}
			}
			catch(Exception ex)
			{
				throw(ex);
			}
			return retorno;
		}

		public static DataTable SelectTable(string strSQL)
		{
			// The table is created before the try. An unmatched platform therefore returns an
			// empty table with no columns rather than null.
			DataTable retorno = new DataTable();
			try
			{
				GetConnection();
				switch (db_platform)
				{
					case "sql":					
						using (SqlConnection SqlCnn = new SqlConnection(strConn))
						{
							SqlCnn.Open();
							SqlCommand SqlCmd = new SqlCommand(strSQL, SqlCnn);
							// Fill uses the connection that is already open and leaves it open; the
							// Close call that follows closes it.
							SqlDataAdapter SqlDa = new SqlDataAdapter(SqlCmd);
							SqlDa.Fill(retorno);
							SqlCnn.Close();
						}
						break;
					case "ora":
						using (OracleConnection OraCnn = new OracleConnection(strConn))
						{
							OraCnn.Open();
							OracleCommand OraCmd = new OracleCommand(strSQL, OraCnn);
							OracleDataAdapter OraDa = new OracleDataAdapter(OraCmd);
							OraDa.Fill(retorno);
							OraCnn.Close();
						}
                        break;
				}
			}
			catch(Exception ex)
			{
				throw(ex);
			}
			return retorno;
		}

		public static DataTable SelectTable(string strSQL, DataParameter param)
		{
			DataTable retorno = new DataTable();
			try
			{
				GetConnection();
				switch (db_platform)
				{
					case "sql":
						using (SqlConnection SqlCnn = new SqlConnection(strConn))
						{
							SqlCnn.Open();
							SqlCommand SqlCmd = new SqlCommand(strSQL, SqlCnn);
							// The adapter is created before the parameter is added. This still
							// works because the adapter keeps a reference to this same SqlCmd, and
							// the parameter is in place by the time Fill runs.
							SqlDataAdapter SqlDa = new SqlDataAdapter(SqlCmd);
							SqlCmd.Parameters.Add(new SqlParameter(param.ParameterName, param.Value));
							SqlDa.Fill(retorno);
							SqlCnn.Close();
						}
						break;
					case "ora":
						using (OracleConnection OraCnn = new OracleConnection(strConn))
						{
							OraCnn.Open();
							OracleCommand OraCmd = new OracleCommand(strSQL, OraCnn);
							OraCmd.Parameters.Add(new OracleParameter(param.ParameterName, param.Value));
							OracleDataAdapter OraDa = new OracleDataAdapter(OraCmd);
							OraDa.Fill(retorno);
							OraCnn.Close();
						}
                        break;
				}
			}
			catch(Exception ex)
			{
				throw(ex);
			}
			return retorno;
		}

		public static DataTable SelectTable(string strSQL, DataParameter[] param)
		{
			DataTable retorno = new DataTable();
			try
			{
				GetConnection();
				switch (db_platform)
				{
					case "sql":						
						using (SqlConnection SqlCnn = new SqlConnection(strConn))
						{
							SqlCnn.Open();
							SqlCommand SqlCmd = new SqlCommand(strSQL, SqlCnn);
							for(int i=0; i<param.Length; i++)
								SqlCmd.Parameters.Add(new SqlParameter(param[i].ParameterName, param[i].Value));
							SqlDataAdapter SqlDa = new SqlDataAdapter(SqlCmd);
							SqlDa.Fill(retorno);
							SqlCnn.Close();
						}
						break;
					case "ora":
						using (OracleConnection OraCnn = new OracleConnection(strConn))
						{
							OraCnn.Open();						
							OracleCommand OraCmd = new OracleCommand(strSQL, OraCnn);
							for(int i=0; i<param.Length; i++)
								OraCmd.Parameters.Add(new OracleParameter(param[i].ParameterName, param[i].Value));
							OracleDataAdapter OraDa = new OracleDataAdapter(OraCmd);
							OraDa.Fill(retorno);
							OraCnn.Close();
						}
                        break;
				}
			}
			catch(Exception ex)
			{
				throw(ex);
			}
			return retorno;
		}

		/// <summary>
		/// startRecord is zero-based. The query runs in full; Fill reads and discards the first
		/// startRecord rows and keeps at most page_size of the rows after them. For example,
		/// startRecord 20 and page_size 10 return rows 20 to 29, the third page of ten.
		/// </summary>
		public static DataTable LoadPage(string strSQL, int startRecord, int page_size)
		{
			DataSet dset = new DataSet();
			try
			{
				GetConnection();
				switch (db_platform)
				{
					case "sql":					
						using (SqlConnection SqlCnn = new SqlConnection(strConn))
						{
							SqlCnn.Open();
							SqlCommand SqlCmd = new SqlCommand(strSQL, SqlCnn);
							SqlDataAdapter SqlDa = new SqlDataAdapter(SqlCmd);
							// The table is named "result" here and "PAGETABLE" in LoadPageSP.
							SqlDa.Fill(dset, startRecord, page_size, "result");
							SqlCnn.Close();
						}
						break;
					case "ora":
						using (OracleConnection OraCnn = new OracleConnection(strConn))
						{
							OraCnn.Open();
							OracleCommand OraCmd = new OracleCommand(strSQL, OraCnn);
							OracleDataAdapter OraDa = new OracleDataAdapter(OraCmd);
							OraDa.Fill(dset, startRecord, page_size, "result");
							OraCnn.Close();
						}
                        break;
				}
			}
			catch(Exception ex)
			{
				throw(ex);
			}
			// Fill creates the "result" table as the only table of the new DataSet, so index 0 is
			// that page. This requires the platform to be "sql" or "ora"; otherwise no table was
			// added and this index throws.
			return dset.Tables[0];
		}

		public static DataTable LoadPage(string strSQL, int startRecord, int page_size, DataParameter param)
		{
			DataSet dset = new DataSet();
			try
			{
				GetConnection();
				switch (db_platform)
				{
					case "sql":					
						using (SqlConnection SqlCnn = new SqlConnection(strConn))
						{
							SqlCnn.Open();
							SqlCommand SqlCmd = new SqlCommand(strSQL, SqlCnn);
							SqlDataAdapter SqlDa = new SqlDataAdapter(SqlCmd);
							// As in the single-parameter SelectTable, the parameter is added after
							// the adapter is built, but before Fill runs the command.
							SqlCmd.Parameters.Add(new SqlParameter(param.ParameterName, param.Value));
							SqlDa.Fill(dset, startRecord, page_size, "result");
							SqlCnn.Close();
						}
						break;
					case "ora":
						using (OracleConnection OraCnn = new OracleConnection(strConn))
						{
							OraCnn.Open();
							OracleCommand OraCmd = new OracleCommand(strSQL, OraCnn);
							OraCmd.Parameters.Add(new OracleParameter(param.ParameterName, param.Value));
							OracleDataAdapter OraDa = new OracleDataAdapter(OraCmd);
							OraDa.Fill(dset, startRecord, page_size, "result");
							OraCnn.Close();
						}
                        break;
				}
			}
			catch(Exception ex)
			{
				throw(ex);
			}
			return dset.Tables[0];
		}

		public static DataTable LoadPage(string strSQL, int startRecord, int page_size, DataParameter[] param)
		{
			DataSet dset = new DataSet();
			try
			{
				GetConnection();
				switch (db_platform)
				{
					case "sql":						
						using (SqlConnection SqlCnn = new SqlConnection(strConn))
						{
							SqlCnn.Open();
							SqlCommand SqlCmd = new SqlCommand(strSQL, SqlCnn);
							// Parameters must be bound before Fill, since Fill is what executes
							// the command. An empty array pages the query without parameters.
							for(int i=0; i<param.Length; i++)
								SqlCmd.Parameters.Add(new SqlParameter(param[i].ParameterName, param[i].Value));
							SqlDataAdapter SqlDa = new SqlDataAdapter(SqlCmd);
							SqlDa.Fill(dset, startRecord, page_size, "result");
							SqlCnn.Close();
						}
						break;
					case "ora":
						using (OracleConnection OraCnn = new OracleConnection(strConn))
						{
							OraCnn.Open();						
							OracleCommand OraCmd = new OracleCommand(strSQL, OraCnn);
							for(int i=0; i<param.Length; i++)
								OraCmd.Parameters.Add(new OracleParameter(param[i].ParameterName, param[i].Value));
							OracleDataAdapter OraDa = new OracleDataAdapter(OraCmd);
							OraDa.Fill(dset, startRecord, page_size, "result");
							OraCnn.Close();
						}
                        break;
				}
			}
			catch(Exception ex)
			{
				throw(ex);
			}
			return dset.Tables[0];
		}

		/// <summary>
		/// Always uses SqlClient: db_platform is loaded by GetConnection but never read here. With
		/// CommandType.StoredProcedure, CommandText is taken as the procedure name and must not
		/// contain a parameter list. The result is the first result set the procedure returns.
		/// </summary>
		public static DataTable SelectTableSP(string storedProcedure)
		{
			DataTable dTable = new DataTable();
			try
			{
				GetConnection();
				using (SqlConnection sqlCnn = new SqlConnection(strConn))
				{
					sqlCnn.Open();

					SqlCommand sqlCmd = new SqlCommand();
					sqlCmd.Connection = sqlCnn;
					sqlCmd.CommandType = CommandType.StoredProcedure;
					sqlCmd.CommandText = storedProcedure;
	
					SqlDataAdapter sqlDa = new SqlDataAdapter(sqlCmd);
					sqlDa.Fill(dTable);
					sqlCnn.Close();
				}
			}
			catch(Exception ex)
			{
				throw(ex);
			}
			return dTable;
		}

		public static DataTable SelectTableSP(string storedProcedure,DataParameter param)
		{
			DataTable dTable = new DataTable();
			try
			{
				GetConnection();
				using (SqlConnection sqlCnn = new SqlConnection(strConn))
				{
					sqlCnn.Open();

					SqlCommand sqlCmd = new SqlCommand();
					sqlCmd.Connection = sqlCnn;
					sqlCmd.CommandType = CommandType.StoredProcedure;
					sqlCmd.CommandText = storedProcedure;
					// The NText flag is not read here. The parameter name must match one the
					// procedure declares, usually including the "@" prefix.
					sqlCmd.Parameters.Add( new SqlParameter(param.ParameterName, param.Value) );
	
					SqlDataAdapter sqlDa = new SqlDataAdapter(sqlCmd);
					sqlDa.Fill(dTable);
					sqlCnn.Close();
				}
			}
			catch(Exception ex)
			{
				throw(ex);
			}
			return dTable;
		}

		public static DataTable SelectTableSP(string storedProcedure, DataParameter[] param)
		{
			DataTable dTable = new DataTable();
			try
			{
				GetConnection();
				using (SqlConnection sqlCnn = new SqlConnection(strConn))
				{
					sqlCnn.Open();

					SqlCommand sqlCmd = new SqlCommand();
					sqlCmd.Connection = sqlCnn;
					sqlCmd.CommandType = CommandType.StoredProcedure;
					sqlCmd.CommandText = storedProcedure;
					// Elements are added in array order, and each name must match a parameter
					// declared by the procedure. A null array throws at Length.
					for(int i = 0; i < param.Length; i++)
					{
						sqlCmd.Parameters.Add( new SqlParameter(param[i].ParameterName, param[i].Value) );
					}

					SqlDataAdapter sqlDa = new SqlDataAdapter(sqlCmd);
					sqlDa.Fill(dTable);
					sqlCnn.Close();
				}
			}
			catch(Exception ex)
			{
				throw(ex);
			}
			return dTable;
		}

		/// <summary>
		/// Returns the count from ExecuteNonQuery, which SQL Server reports as -1 when the
		/// procedure sends no row counts, for example under SET NOCOUNT ON.
		/// </summary>
		public static int ExecuteSP(string storedProcedure)
		{
			int retorno = 0;
			try
			{
				GetConnection();
				using (SqlConnection sqlCnn = new SqlConnection(strConn))
				{
					sqlCnn.Open();

					SqlCommand sqlCmd = new SqlCommand();
					sqlCmd.Connection = sqlCnn;
					sqlCmd.CommandType = CommandType.StoredProcedure;
					sqlCmd.CommandText = storedProcedure;
					retorno = sqlCmd.ExecuteNonQuery();
					sqlCnn.Close();
				}
			}
			catch(Exception ex)
			{
				throw(ex);
			}
			return retorno;
		}

		public static int ExecuteSP(string storedProcedure,DataParameter param)
		{
			int retorno = 0;
			try
			{
				GetConnection();
				using (SqlConnection sqlCnn = new SqlConnection(strConn))
				{
					sqlCnn.Open();

					SqlCommand sqlCmd = new SqlCommand();
					sqlCmd.Connection = sqlCnn;
					sqlCmd.CommandType = CommandType.StoredProcedure;
					sqlCmd.CommandText = storedProcedure;
					// The single parameter is bound with an inferred type; the NText flag is not
					// read on this path.
					sqlCmd.Parameters.Add( new SqlParameter(param.ParameterName, param.Value) );
					retorno = sqlCmd.ExecuteNonQuery();
					sqlCnn.Close();
				}
			}
			catch(Exception ex)
			{
				throw(ex);
			}
			return retorno;
		}

		public static int ExecuteSP(string storedProcedure,DataParameter[] param)
		{
			int retorno = 0;
			try
			{
				GetConnection();
				using (SqlConnection sqlCnn = new SqlConnection(strConn))
				{
					sqlCnn.Open();

					SqlCommand sqlCmd = new SqlCommand();
					sqlCmd.Connection = sqlCnn;
					sqlCmd.CommandType = CommandType.StoredProcedure;
					sqlCmd.CommandText = storedProcedure;
					for(int i = 0; i < param.Length; i++)
					{
						sqlCmd.Parameters.Add( new SqlParameter(param[i].ParameterName, param[i].Value) );
					}
					retorno = sqlCmd.ExecuteNonQuery();
					sqlCnn.Close();
				}
			}
			catch(Exception ex)
			{
				throw(ex);
			}
			return retorno;
		}

		/// <summary>
		/// Pages the procedure's result the same way LoadPage pages a query. The procedure returns
		/// all rows, the adapter skips startRecord of them client-side and keeps up to page_size,
		/// and the table is named "PAGETABLE".
		/// </summary>
		public static DataTable LoadPageSP(string storedProcedure, int startRecord, int page_size)
		{
			DataSet dset = new DataSet();
			try
			{
				GetConnection();
				using (SqlConnection sqlCnn = new SqlConnection(strConn))
				{
					sqlCnn.Open();

					SqlCommand sqlCmd = new SqlCommand();
					sqlCmd.Connection = sqlCnn;
					sqlCmd.CommandType = CommandType.StoredProcedure;
					sqlCmd.CommandText = storedProcedure;	

					SqlDataAdapter sqlDa= new SqlDataAdapter(sqlCmd);
					sqlDa.Fill(dset, startRecord, page_size, "PAGETABLE");
					sqlCnn.Close();
				}
			}
			catch(Exception ex)
			{
				throw(ex);
			}
			// Index 0 is the "PAGETABLE" table that Fill added to the empty DataSet. SqlClient is
			// always used here, so this does not depend on the platform value.
			return dset.Tables[0];
		}

		public static DataTable LoadPageSP(string storedProcedure, int startRecord, int page_size, DataParameter param)
		{
			DataSet dset = new DataSet();
			try
			{
				GetConnection();
				using (SqlConnection sqlCnn = new SqlConnection(strConn))
				{
					sqlCnn.Open();

					SqlCommand sqlCmd = new SqlCommand();
					sqlCmd.Connection = sqlCnn;
					sqlCmd.CommandType = CommandType.StoredProcedure;
					sqlCmd.CommandText = storedProcedure;	
					sqlCmd.Parameters.Add( new SqlParameter(param.ParameterName, param.Value) );

					SqlDataAdapter sqlDa= new SqlDataAdapter(sqlCmd);
					sqlDa.Fill(dset, startRecord, page_size, "PAGETABLE");
					sqlCnn.Close();
				}
			}
			catch(Exception ex)
			{
				throw(ex);
			}
			return dset.Tables[0];
		}

		/// <summary>
		/// Same paging rules as the other LoadPageSP overloads, with every element of param bound
		/// by name before Fill executes the procedure.
		/// </summary>
		public static DataTable LoadPageSP(string storedProcedure, int startRecord, int page_size,DataParameter[] param)
		{
			DataSet dset = new DataSet();
			try
			{
				GetConnection();
				using (SqlConnection sqlCnn = new SqlConnection(strConn))
				{
					sqlCnn.Open();

					SqlCommand sqlCmd = new SqlCommand();
					sqlCmd.Connection = sqlCnn;
					sqlCmd.CommandType = CommandType.StoredProcedure;
					sqlCmd.CommandText = storedProcedure;	
					//Params
					for(int i = 0; i < param.Length; i++)
					{
						sqlCmd.Parameters.Add( new SqlParameter(param[i].ParameterName, param[i].Value) );
					}

					SqlDataAdapter sqlDa = new SqlDataAdapter(sqlCmd);
					sqlDa.Fill(dset, startRecord, page_size, "PAGETABLE");
					sqlCnn.Close();
				}
			}
			catch(Exception ex)
			{
				throw(ex);
			}
			return dset.Tables[0];
		}

		/// <summary>
		/// LIKE operator needs special treatment in order to format strings to SQL format
		/// Escaping '%', '_', and '['.
		/// </summary>
		/// <param name="sql"></param>
		/// <returns></returns>
		public static String NormalizeLikeString(String sql)
		{
			// Doubling single quotes lets the result sit inside a '...' SQL literal. For example,
			// O'Neil becomes O''Neil.
			sql = sql.Replace("'", "''");
			// "[" must be escaped before "%" and "_". Those later steps add brackets of their own
			// that must not be escaped again. For example, "a%" becomes "a[%]"; in the reverse
			// order it would end up as "a[[]%]".
			sql = sql.Replace("[", "[[]");
			sql = sql.Replace("%", "[%]");
			// Traced through all four steps: 5%_x'[ becomes 5[%][_]x''[[]. A null argument throws
			// at the first Replace call.
			sql = sql.Replace("_", "[_]"); 
			return sql;
		}

		#endregion
	}
}
