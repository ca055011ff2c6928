/*
 * Renames a site value in one database table. On first load the dropdown lists the base tables
 * from INFORMATION_SCHEMA, leaving out dtproperties. Run then updates SiteName from the first
 * textbox's value to the second's in the chosen table.
 */
using System;

using cylaria.Core;
using cylaria.Authentication;

namespace cylaria.Admin
{
	/// <summary>
	///		Summary description for adm_migration.
	/// </summary>
	public class adm_migration : System.Web.UI.UserControl
	{		
		protected System.Web.UI.WebControls.TextBox txtFromSite;
		protected System.Web.UI.WebControls.TextBox txtToSite;
		protected System.Web.UI.WebControls.DropDownList ddlTable;
		protected System.Web.UI.WebControls.Button btnRun;

		protected override void OnInit(EventArgs e)
		{
			this.btnRun.Click +=new EventHandler(btnRun_Click);
			this.Load +=new EventHandler(adm_migration_Load);
			base.OnInit(e);
		}

		private void btnRun_Click(object sender, EventArgs e)
		{
			try
			{			
				// The table name is bracket-quoted with closing brackets doubled, and the site
				// values are quoted with single quotes doubled. The UPDATE only works on tables
				// that have a SiteName column.
				string sMSQL = "UPDATE [" + ddlTable.SelectedValue.Replace("]", "]]") + "] SET SiteName='" + txtToSite.Text.Replace("'", "''") + "' WHERE SiteName='" + txtFromSite.Text.Replace("'", "''") + "'";
				DataFactory.Execute(sMSQL);
				this.Page.RegisterClientScriptBlock("migrations",@"<script>alert('thanh cong!');</script>");
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}

		private void adm_migration_Load(object sender, EventArgs e)
		{
			try
			{			
				// The table list is bound once and kept in view state, so SelectedValue on Run
				// comes from the first load.
				if (!this.Page.IsPostBack) {
					string mSQL = @"SELECT * FROM INFORMATION_SCHEMA.TABLES
										WHERE TABLE_TYPE = 'BASE TABLE' AND TABLE_NAME<>'dtproperties'
										ORDER BY TABLE_TYPE";
					System.Data.DataTable dt = DataFactory.SelectTable(mSQL);
					ddlTable.DataSource = dt;
					this.ddlTable.DataTextField = "TABLE_NAME";
					ddlTable.DataTextField		= "TABLE_NAME";
					ddlTable.DataBind();					
				}
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}
	}
}
