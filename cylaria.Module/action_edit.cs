/*
 * Edit form for one action of a domain. The query string's ID is the domain, and catID, when
 * present, is the action being edited; without catID the form adds a new action. On first load it
 * fills both path lists from the .ascx files under the root's Desktops folder, and in edit mode it
 * also loads the action into the form and shows Delete. Save and Delete write through
 * ActionController and, like Back, look up the domain's module so they can return to that module's
 * view page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using cylaria.Core;
using cylaria.Authentication;
using System.IO;


namespace cylaria.Module
{
    public class action_edit : System.Web.UI.UserControl
    {
        #region Control declaration

        protected System.Web.UI.WebControls.TextBox txtKeyword;

        protected System.Web.UI.WebControls.Label lblDomain;

        protected System.Web.UI.WebControls.DropDownList ddlControlPath;

        protected System.Web.UI.WebControls.DropDownList ddlSettingPath;

        protected System.Web.UI.WebControls.CheckBox chkIsView;

        protected System.Web.UI.WebControls.Button btnSave;

        protected System.Web.UI.WebControls.Button btnBack;

        protected System.Web.UI.WebControls.Button btnDelete;
        #endregion

        #region Event

        protected override void OnInit(EventArgs e)
        {
            this.Load += new EventHandler(action_edit_Load);
            btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            btnSave.Click += new System.EventHandler(this.btnSave_Click);
            btnBack.Click += new EventHandler(btnBack_Click);
            base.OnInit(e);
        }
        private void btnBack_Click(object sender, EventArgs e)
        {
            string moduleID = getModuleID(Request.QueryString["ID"]);
            string url = UrlProvider.AdminUrl("module", "view", moduleID);
            Response.Redirect(url);
        }
        #endregion

        #region Local

        /// <summary>
        /// Checks only the text after the last dot, case-insensitively: Menu.List.ASCX passes,
        /// while a name with no dot is compared whole.
        /// </summary>
        private bool isControlFile(string fname)
        {
            string[] arr = fname.Split('.');
            if (arr[arr.Length - 1].ToLower() == "ascx")
                return true;

            else return false;
        }
        private void BindControls()
        {
            // Physical root path with any trailing slash removed, so removing it from a found file
            // leaves a path that starts with a separator. For example,
            // C:\site\Desktops\News\list.ascx with base C:\site becomes /Desktops/News/list.ascx
            // after the two replacements below. window_setting prepends UrlProvider.RootFolder to
            // this stored form.
            string baseFolder = Server.MapPath(UrlProvider.RootFolder).TrimEnd('/', '\\');

            string controlPath = Server.MapPath(UrlProvider.RootFolder + "/Desktops");

            //Nap du lieu len ddlControlPath
            string[] controlFiles = Directory.GetFiles(controlPath, "*.ascx", SearchOption.AllDirectories);

            // A blank first entry lets an action have no control or setting path; window_setting
            // loads nothing when the setting path is empty.
            ddlControlPath.Items.Add(new ListItem("", ""));
            ddlSettingPath.Items.Add(new ListItem("", ""));

            for (int i = 0; i < controlFiles.Length; i++)
            {
                //Chi nhap file ascx
                if (isControlFile(controlFiles[i])==true)
                {
                    controlFiles[i] = controlFiles[i].Replace(baseFolder, "");
                    controlFiles[i] = controlFiles[i].Replace("\\", "/");

                    ddlControlPath.Items.Add(new ListItem(controlFiles[i], controlFiles[i]));
                    ddlSettingPath.Items.Add(new ListItem(controlFiles[i], controlFiles[i]));
                }
            }
        }
        /// <summary>
        /// The trimmed keyword is written back to the box so Save stores it trimmed; on failure a
        /// message goes straight to the response and Save stops.
        /// </summary>
        private bool validating()
        {
            txtKeyword.Text = txtKeyword.Text.Trim();
            if (!cylaria.Core.CommonFunction.validate_key(txtKeyword.Text))
            {
                Response.Write("Keyword chi co the la cac ky tu a..z, A..Z, 0-9");
                return false;
            }
            else
                return true;
        }
        /// <summary>
        /// Maps the domain ID from the query string to its module. There is no try here, so a
        /// failed lookup throws to the caller.
        /// </summary>
        private string getModuleID(string domainID)
        {
            string sqlCmd = "select ModuleID from sys_domain where ID=@DomainID";
            DataParameter parameter = new DataParameter("@DomainID", domainID);
            object moduleID=DataFactory.ExecuteScalar(sqlCmd, parameter);
            return moduleID.ToString();
        }
        /// <summary>
        /// Any exception, including a failed query, yields an empty label instead of stopping the
        /// page.
        /// </summary>
        private string getDomain(string domainID)
        {
            try
            {
                string sqlCmd = "select Keyword from sys_domain where ID=@DomainID";
                DataParameter parameter = new DataParameter("@DomainID", domainID);
                object keyword = DataFactory.ExecuteScalar(sqlCmd, parameter);
                return keyword.ToString();
            }
            catch
            {
            }
            return "";
        }
        #endregion

        #region Action's Method
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (!validating()) return; 
                ActionInfo action = new ActionInfo();
                // Convert.ToInt32 of a missing catID gives 0, so a new action carries ID 0;
                // whether Update or Insert runs is decided by catID's presence, not by this value.
                action.DomainID = Convert.ToInt32(Request.QueryString["ID"]);
                action.ID = Convert.ToInt32(Request.QueryString["catID"]);
                action.Keyword = txtKeyword.Text;
                action.ControlPath = ddlControlPath.SelectedValue;
                action.SettingPath = ddlSettingPath.SelectedValue;
                action.IsView = chkIsView.Checked;

                ActionController actionCtrl = new ActionController();

                if (Request.QueryString["catID"] != null)
                    actionCtrl.Update(action);
                else
                    actionCtrl.Insert(action);


                string moduleID= getModuleID(Request.QueryString["ID"]);
                string url = UrlProvider.AdminUrl("module", "view", moduleID);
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
                // Deletes with no server-side prompt; the confirm script added in Load runs in the
                // browser and is the only check.
                int actionID = Convert.ToInt32(Request.QueryString["catID"]);
                ActionController actionCtrl = new ActionController();
                actionCtrl.Delete(actionID);
                string moduleID = getModuleID(Request.QueryString["ID"]);
                string url = UrlProvider.AdminUrl("module", "view", moduleID);
                Response.Redirect(url);
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }

        }
        private void action_edit_Load(object sender, EventArgs e)
        {
            try
            {
                // Runs only on the first request. On postbacks the lists and fields keep their
                // values through view state, and binding again would append a second copy of every
                // file.
                if (!this.Page.IsPostBack)
                {

                    // The lists are filled before the ID check, so they are populated even when no
                    // domain is given.
                    BindControls();
                    if (Request.QueryString["ID"] == null)
                        return;

                    lblDomain.Text = getDomain(Request.QueryString["ID"]);

                    //Neu khac null, trog che do chinh sua
                    if (Request.QueryString["catID"] != null)
                    {
                        int actionID = Convert.ToInt32(Request.QueryString["catID"]);
                        ActionController ctrl = new ActionController();
                        ActionInfo action = ctrl.Load(actionID);
                        // A stored path that is not among the files found, such as one outside
                        // Desktops, is appended so the selection below can find it.
                        if (ddlControlPath.Items.FindByValue(action.ControlPath) == null)
                            ddlControlPath.Items.Add(new ListItem(action.ControlPath, action.ControlPath));
                        if (ddlSettingPath.Items.FindByValue(action.SettingPath) == null)
                            ddlSettingPath.Items.Add(new ListItem(action.SettingPath, action.SettingPath));
                        ddlControlPath.SelectedValue = action.ControlPath;
                        ddlSettingPath.SelectedValue = action.SettingPath;
                        txtKeyword.Text = action.Keyword;
                        chkIsView.Checked = action.IsView;

                        //Cac thao tac lien quan den che do edit
                        btnDelete.Visible = true;
                        // Returning false from the click script cancels the postback when the user
                        // declines.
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
