/*
 * Admin page listing one module's domains and their actions, rendered by transforming a generated
 * XML document with module_view.xsl into the xmlModule control. LoadList builds a Module root with
 * one Domain element per SYS_Domain row of the module. CreateDomain fills each Domain with its
 * fields, its edit links and one Action element per SYS_Action row of that domain. The Generate
 * button writes the module's definition, built by GenDefinition, to an XML file named after the
 * module ID. Both Load and the Generate handler require Authenticate.IsAdmin.
 */
using System;
using System.Data;
using System.Xml;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using cylaria.Core;
using cylaria.Authentication;

namespace cylaria.Module
{
    public class module_view : System.Web.UI.UserControl
    {
        #region Control declaration

        protected System.Web.UI.WebControls.HyperLink lnkDomainAdd;

        protected System.Web.UI.WebControls.HyperLink lnkActionAdd;

        protected System.Web.UI.WebControls.Xml xmlModule;

        protected System.Web.UI.WebControls.Label lblMessage;

        protected System.Web.UI.WebControls.Button btnGenDef;

        protected System.Web.UI.WebControls.Button btnCancel;
        #endregion

        #region Event

        protected override void OnInit(EventArgs e)
        {
            btnGenDef.Click += new System.EventHandler(this.btnGenDef_Click);
            btnCancel.Click += new EventHandler(btnCancel_Click);
            this.Load += new System.EventHandler(this.module_view_Load);
            
            base.OnInit(e);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            string url = UrlProvider.AdminUrl("module", "list");
            Response.Redirect(url);
        }

        private void btnGenDef_Click(object sender, EventArgs e)
        {
            try
            {
                // Returning early from Load does not stop a postback's click events, so this
                // handler repeats the admin check.
                if (!Authenticate.IsAdmin)
                {
                    Response.Write("You have not enough rith to acces this action");
                    return;
                }
                GenDefinition gen = new GenDefinition();

                string moduleID = Request.QueryString["ID"];
                // The module ID from the query string names the file: ID news gives
                // ~/setup/news.xml before ResolveUrl turns it into a URL.
                string fname = this.ResolveUrl("~/setup/" + moduleID + ".xml");

                XmlDocument doc = gen.GenerateDefinition(moduleID);

                CommonFunction.WriteXML(fname, doc);

                lblMessage.Text = "File generate :" + fname;
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }
        #endregion

        #region Method

        private XmlElement CreateDomain(string moduleID,int ID, string keyword, string name, string description, XmlDocument doc)
        {
            XmlElement domainElmt = doc.CreateElement("Domain");

            // The new-action link is built from the domain ID alone, while each action's edit link
            // below also carries that action's ID.
            string domainEditUrl = UrlProvider.AdminUrl("module", "domainedit",moduleID, ID.ToString());
            string actionEdit = UrlProvider.AdminUrl("module", "actionedit", ID.ToString());

            //Them du lieu vao bang
            CommonFunction.AddNode(doc, domainElmt, "Name", name);
            CommonFunction.AddNode(doc, domainElmt, "Keyword", keyword);
            CommonFunction.AddNode(doc, domainElmt, "Description", description);
            CommonFunction.AddNode(doc, domainElmt, "domain_edit", domainEditUrl);
            CommonFunction.AddNode(doc, domainElmt, "action_new", actionEdit);

            //Tao danh sach Action
            string sqlCmd = "SELECT     a.ID, a.Keyword, a.ControlPath, d.Keyword, a.SettingPath, a.IsView  FROM SYS_Action a INNER JOIN  SYS_Domain d ON a.DomainID = d.ID  WHERE  (a.DomainID = @DomainID)";
            DataParameter parameter = new DataParameter("@DomainID", ID);

            DataTable dt = DataFactory.SelectTable(sqlCmd, parameter);

            // A domain with no actions still gets a Domain element that holds only its fields and
            // links.
            for (int k = 0; k < dt.Rows.Count; k++)
            {
                string actionUrl = UrlProvider.AdminUrl("module", "actionedit",ID.ToString(), dt.Rows[k]["ID"].ToString());

                XmlElement actionElmt = doc.CreateElement("Action");
                CommonFunction.AddNode(doc, actionElmt, "action_edit", actionUrl);
                CommonFunction.AddNode(doc, actionElmt, "Keyword", dt.Rows[k]["Keyword"].ToString());
                CommonFunction.AddNode(doc, actionElmt, "DomainID", keyword);
                CommonFunction.AddNode(doc, actionElmt, "ControlPath", dt.Rows[k]["ControlPath"].ToString());
                CommonFunction.AddNode(doc, actionElmt, "SettingPath", dt.Rows[k]["SettingPath"].ToString());
                CommonFunction.AddNode(doc, actionElmt, "IsView", dt.Rows[k]["IsView"].ToString());

                domainElmt.AppendChild(actionElmt);

            }
            return domainElmt;
        }

        private XmlDocument LoadList(string moduleID)
        {
            XmlDocument doc = new XmlDocument();
            // The root is Module, and Domain elements are appended in the order the query returns
            // the rows.
            XmlElement root = CommonFunction.LoadRootNode(doc, "<Module></Module>");

            string sqlCmd = "SELECT ID, Keyword, Name, Description FROM SYS_Domain WHERE (ModuleID = @ModuleID)";

            DataParameter parameter = new DataParameter("@ModuleID", moduleID);

            DataTable dt = DataFactory.SelectTable(sqlCmd, parameter);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                    XmlElement domainElmt = CreateDomain(moduleID,Convert.ToInt32(dt.Rows[i]["ID"])
                        , dt.Rows[i]["Keyword"].ToString(), dt.Rows[i]["Name"].ToString()
                        , dt.Rows[i]["Description"].ToString(), doc);

                    root.AppendChild(domainElmt);
                
            }
            return doc;
        }

        #endregion

        #region Action's Method

        private void module_view_Load(object sender, EventArgs e)
        {
            try
            {

                //Authentication Section
                cylaria.Authentication.Authenticate auth = new Authentication.Authenticate();
                // Checked on every request, postbacks included; a non-admin gets a message and no
                // list.
                if (!Authenticate.IsAdmin)
                {
                    Response.Write("You have not enough rith to acces this action");
                    return;
                }


                if (!this.Page.IsPostBack)
                {
                    string moduleID = Request.QueryString["ID"];

                    //Set link domain add
                    lnkDomainAdd.NavigateUrl = UrlProvider.AdminUrl("module", "domainedit", moduleID.ToString());
                    
                    XmlDocument doc = LoadList(moduleID);
                    // The stylesheet is read from under the site root, so the element names that
                    // LoadList and CreateDomain produce have to match the ones it expects.
                    string xslFile = UrlProvider.RootFolder + "/portal/module/module_view.xsl";
                    CommonFunction.XMLTransform(xmlModule, xslFile, doc);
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
