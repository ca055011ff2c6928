/*
 * Add and edit form for a module, keyed by the module ID in the query string's ID. With an ID, the
 * first load fills the fields, swaps the editable ID box for a read-only label and shows Delete.
 * Without one, the form adds a module whose ID is typed in. Save validates the ID box and then
 * updates or inserts through ModuleController; Save, Delete and Back all return to the module
 * list.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using cylaria.Core;
using cylaria.Authentication;


namespace cylaria.Module
{
	public class module_edit : System.Web.UI.UserControl
	{
        #region Control declaration

        protected System.Web.UI.WebControls.Label lblModuleID;

        protected System.Web.UI.WebControls.TextBox txtModuleID;

        protected System.Web.UI.WebControls.TextBox txtName;

        protected System.Web.UI.WebControls.TextBox txtDescription;

        protected System.Web.UI.WebControls.Button btnSave;

        protected System.Web.UI.WebControls.Button btnDelete;

        protected System.Web.UI.WebControls.Button btnBack;
        #endregion

        #region Event

        protected override void OnInit(EventArgs e)
        {
            this.Load += new  EventHandler(module_edit_Load);
            btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            btnSave.Click += new System.EventHandler(this.btnSave_Click);
            btnBack.Click += new EventHandler(btnBack_Click);
            base.OnInit(e);
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            string url = UrlProvider.AdminUrl("module", "list");
            Response.Redirect(url);
        }
        #endregion

        #region Local
        /// <summary>
        /// Runs in both modes. In edit mode the hidden box still holds the ID that Load put there,
        /// so the check applies to the stored module ID.
        /// </summary>
        private bool validating()
        {
            txtModuleID.Text = txtModuleID.Text.Trim();
            if (!cylaria.Core.CommonFunction.validate_key(txtModuleID.Text))
            {
                Response.Write("ModuleID chi co the la cac ky tu a..z, A..Z, 0-9");
                return false;
            }
            else
                return true;
        }
        #endregion

        #region Action's Method
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (!validating()) return; 
                ModuleController ctrl = new ModuleController();
                ModuleInfo module = new ModuleInfo();

                // In edit mode the ID comes from the query string, not the box, so a module's ID
                // cannot change through this form; only Name and Description are updated.
                if (Request.QueryString["ID"] != null)
                {
                    module.ModuleID = Request.QueryString["ID"];
                    module.Description = txtDescription.Text;
                    module.Name = txtName.Text;
                    ctrl.Update(module);
                }
                else
                {
                    // The typed ID, already trimmed and checked by validating, becomes the new
                    // module's key.
                    module.ModuleID = txtModuleID.Text;
                    module.Description = txtDescription.Text;
                    module.Name = txtName.Text;
                    ctrl.Insert(module);
                }

                string url = UrlProvider.AdminUrl("module", "list");
                Response.Redirect(url);
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // Deletes the module named by the query string; the browser confirm added in Load
                // is the only prompt.
                string id = Request.QueryString["ID"];
                ModuleController ctrl = new ModuleController();
                ctrl.Delete(id);

                string url = UrlProvider.AdminUrl("module", "list");
                Response.Redirect(url);
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }
       
        private void module_edit_Load(object sender, EventArgs e)
        {
            try
            {
                // Only the first request loads from the database; postbacks keep the values the
                // user typed.
                if (!this.Page.IsPostBack)
                {
                    //Neu khac null, trog che do chinh sua
                    if (Request.QueryString["ID"] != null)
                    {
                        string moduleID = Request.QueryString["ID"];
                        ModuleController ctrl = new ModuleController();
                        ModuleInfo module = ctrl.Load(moduleID);
                        txtDescription.Text = module.Description;
                        txtModuleID.Text = module.ModuleID;
                        txtName.Text = module.Name;
                        lblModuleID.Text = module.ModuleID;
                        // The ID is shown read-only in edit mode, and the box keeps its value so
                        // validating still has text to check.
                        txtModuleID.Visible = false;
                        lblModuleID.Visible = true;

                        //Cac thao tac lien quan den che do edit
                        btnDelete.Visible = true;
                        // Returning false from the click script cancels the postback when the
                        // prompt is declined.
                        btnDelete.Attributes.Add("onclick", "if(!confirm('Ban co chac chan xoa?')) {return false;};");
                    }

                }


            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }
        #endregion
    }
}
