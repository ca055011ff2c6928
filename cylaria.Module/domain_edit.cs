/*
 * Edit form for one domain of a module. The query string's ID is the module ID, and catID, when
 * present, is the domain being edited. On first load in edit mode it fills the fields from
 * DomainController and shows Delete. Save refuses a keyword that CheckExist reports as taken and
 * otherwise updates or inserts; Save, Delete and Back all return to the module's view page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using cylaria.Core;
using cylaria.Authentication;

namespace cylaria.Module
{
    public class domain_edit : System.Web.UI.UserControl
    {
        #region Control declaration

        protected System.Web.UI.WebControls.Label lblModuleID;

        protected System.Web.UI.WebControls.TextBox txtKeyword;

        protected System.Web.UI.WebControls.TextBox txtName;

        protected System.Web.UI.WebControls.TextBox txtDescription;

        protected System.Web.UI.WebControls.Button btnSave;

        protected System.Web.UI.WebControls.Button btnDelete;

        protected System.Web.UI.WebControls.Button btnBack;
        #endregion

        #region Event

        protected override void OnInit(EventArgs e)
        {
            this.Load += new EventHandler(domain_edit_Load);
            btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            btnSave.Click += new System.EventHandler(this.btnSave_Click);
            btnBack.Click += new EventHandler(btnBack_Click);
            base.OnInit(e);
        }
        private void btnBack_Click(object sender, EventArgs e)
        {
            // Back needs only the module ID already in the query string, unlike action_edit, which
            // has to look it up from the domain.
            string url = UrlProvider.AdminUrl("module", "view", Request.QueryString["ID"]);
            Response.Redirect(url);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                DomainInfo domain = new DomainInfo();
                // A missing catID converts to 0, so an added domain reaches CheckExist and Insert
                // with ID 0; the choice between Update and Insert below follows catID's presence.
                domain.ID = Convert.ToInt32(Request.QueryString["catID"]);
                domain.ModuleID = Request.QueryString["ID"];
                domain.Keyword = txtKeyword.Text;
                domain.Description = txtDescription.Text;
                domain.Name = txtName.Text;

                DomainController ctrl = new DomainController();

                // Runs before both Update and Insert and passes the current ID along with the
                // keyword; on a match a message is written and nothing is saved.
                if (ctrl.CheckExist(domain.ID, domain.Keyword))
                {
                    Response.Write("Domain is already exist, try another keyword");
                    return;
                }
                if (Request.QueryString["catID"] != null)
                    ctrl.Update(domain);
                else
                    ctrl.Insert(domain);

                string url = UrlProvider.AdminUrl("module", "view", Request.QueryString["ID"]);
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
                // Deletes the catID domain; the only confirmation is the browser script added in
                // Load.
                int id = Convert.ToInt32(Request.QueryString["catID"]);
                DomainController ctrl = new DomainController();
                ctrl.Delete(id);

                string url = UrlProvider.AdminUrl("module", "view", Request.QueryString["ID"]);
                Response.Redirect(url);
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }

        #endregion

        #region Action's Method
        private void domain_edit_Load(object sender, EventArgs e)
        {
            try
            {
                if (!this.Page.IsPostBack)
                {
                    // Without a module ID the form stays blank and the label stays empty.
                    if (Request.QueryString["ID"] == null)
                        return;

                    // A Label writes its Text as raw HTML, so the query value is encoded before
                    // display.
                    lblModuleID.Text = HttpUtility.HtmlEncode(Request.QueryString["ID"]);

                    //Neu khac null, trog che do chinh sua

                    if (Request.QueryString["catID"] != null)
                    {
                        int id = Convert.ToInt32(Request.QueryString["catID"]);
                        DomainController ctrl = new DomainController();
                        DomainInfo domain = ctrl.Load(id);
                        txtKeyword.Text = domain.Keyword;
                        txtDescription.Text = domain.Description;
                        txtName.Text = domain.Name;

                        //Cac thao tac lien quan den che do edit
                        btnDelete.Visible = true;
                        // Returning false from the click script cancels the postback when the user
                        // declines the prompt.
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
