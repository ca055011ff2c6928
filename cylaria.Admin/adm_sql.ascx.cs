/*
 * Admin SQL console. Load redirects non-admins to the home URL and, on the first request, fills a
 * dropdown with the database's base tables. Tree shows that table list in the grid, and Table
 * shows the selected table's columns. Run executes the typed text either as a query bound to the
 * grid or as a command whose count is shown.
 */
using System;
using System.Data;

using cylaria.Core;
using cylaria.Authentication;

namespace cylaria.Admin
{
	public class adm_sql : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.TextBox txtAuthenticate;
		protected System.Web.UI.WebControls.TextBox txtQuery;
		protected System.Web.UI.WebControls.DropDownList ddlTablename;
		protected System.Web.UI.WebControls.Button btnRun;
		protected System.Web.UI.WebControls.Button btnTree;
		protected System.Web.UI.WebControls.Button btnTable;
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.WebControls.DataGrid dgResult;

		protected override void OnInit(EventArgs e)
		{
			this.Load +=new EventHandler(this.adm_sql_Load);
			btnRun.Click+=new EventHandler(this.btnRun_Click);
			btnTable.Click+=new EventHandler(this.btnTable_Click);
			btnTree.Click+=new EventHandler(this.btnTree_Click);

			base.OnInit(e);
		}

		private void btnTree_Click(object sender, EventArgs e)
		{
			try
			{
                string sMSQL = @"SELECT * FROM INFORMATION_SCHEMA.TABLES
										WHERE TABLE_TYPE = 'BASE TABLE' AND TABLE_NAME<>'dtproperties'
										ORDER BY TABLE_TYPE";
                DataTable dtSource = DataFactory.SelectTable(sMSQL);
				dgResult.DataSource = dtSource;				
				dgResult.DataBind();		
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}

		private void btnTable_Click(object sender, EventArgs e)
		{
			try
			{
				// Get fields from ddlTablename

                string sMSQL = @"SELECT A.name, B.name As typeName, A.length, B.length As sizeLength
									FROM SysColumns A, SysTypes B, SysObjects C
									WHERE A.id=C.id AND A.xtype=B.xtype AND B.name<>'sysname'
                                    AND C.name='" + ddlTablename.SelectedValue.Replace("'", "''") + "' ORDER BY A.ColOrder";
                // Joins SysColumns to SysTypes on xtype and to SysObjects on id, filtered by the
                // dropdown's table name with single quotes doubled, and orders by column position.
                // Rows of the sysname type are excluded.
                DataTable dtSource = DataFactory.SelectTable(sMSQL);
				dgResult.DataSource = dtSource;				
				dgResult.DataBind();		
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}

		private void btnRun_Click(object sender, EventArgs e)
		{
			try
			{
                // Check if the SQL string is a select string or not
				int pos = txtQuery.Text.ToLower().IndexOf("select");
				// The text counts as a query only when "select" first appears within its first
				// five characters, in any case. For example, "  SELECT * FROM t" has pos 2 and
				// goes to the grid, while "update t set x=1" has pos -1 and runs as a command.
				if (pos <= -1 || pos >= 5)// ko phai lenh select thi thuc hien lenh
				{// Not SELECT instruction
                    int count = DataFactory.Execute(txtQuery.Text.Trim());
					// For commands the label shows the value DataFactory.Execute returns, and for
					// queries it shows the row count.
					lblMessage.Text = count.ToString();
				}
				else
				{// Select instructions			        
					DataTable dtSource = DataFactory.SelectTable(txtQuery.Text.Trim());
					dgResult.DataSource = dtSource;
					dgResult.DataBind();		
					lblMessage.Text = dtSource.Rows.Count.ToString();
				}
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}

		private void adm_sql_Load(object sender, EventArgs e)
		{
			try
			{
                // The admin check runs on every request, postbacks included, before any table data
                // is loaded.
                Authenticate aut = new Authenticate();
			    if (!Authenticate.IsAdmin) Response.Redirect(UrlProvider.HomeUrl);
			
				if (!this.Page.IsPostBack)
				{
                    string sMSQL = @"SELECT * FROM INFORMATION_SCHEMA.TABLES
										WHERE TABLE_TYPE = 'BASE TABLE' AND TABLE_NAME<>'dtproperties'
										ORDER BY TABLE_TYPE";
                    DataTable dtSource = DataFactory.SelectTable(sMSQL);
					ddlTablename.DataSource = dtSource;
					this.ddlTablename.DataTextField = "TABLE_NAME";
					ddlTablename.DataTextField		= "TABLE_NAME";
					ddlTablename.DataBind();
				}
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}
	}
}
