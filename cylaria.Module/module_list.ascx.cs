/*
 * Shows the module list and imports module definitions from XML files. On the first request it
 * fills the definition drop-down with every .xml file under the setup folder and renders
 * SYS_Module rows through module_list.xsl. The import button reads the chosen file and hands the
 * document to GenDefinition.ImportDefinition. It then redirects to the admin page through the
 * Cancel handler; errors are written into the response.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using cylaria.Core;
using System.IO;

namespace cylaria.Module
{
    public class module_list : System.Web.UI.UserControl
    {
        protected DropDownList ddlDefinions;
        protected HyperLink lnkNew;
        protected System.Web.UI.WebControls.Xml xmlList;
        protected Button btnCancel;
        protected Button btnImport;

        protected override void OnInit(EventArgs e)
        {
            this.btnImport.Click += new EventHandler(btnImport_Click);
            this.btnCancel.Click += new EventHandler(btnCancel_Click);
            this.Load += new EventHandler(module_list_Load);
            base.OnInit(e);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            string url = UrlProvider.AdminUrl("admin");
            Response.Redirect(url);
        }

        private XmlDocument ReadDefinition()
        {
            // The selected value is a virtual path built by BindControls, mapped back to a
            // physical file here.
            string file = Server.MapPath(ddlDefinions.SelectedValue);
            StreamReader sr = new StreamReader(file);
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched
            // while loading.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(sr);
            }
            finally
            {
                // Closes the reader whether or not Load throws; a parse error still reaches the
                // caller.
                sr.Close();
            }
            return xmlDoc;
        }
        private void btnImport_Click(object sender, EventArgs e)
        {
            try
            {
                XmlDocument xmlDoc = ReadDefinition();
                GenDefinition gen = new GenDefinition();
                gen.ImportDefinition(xmlDoc);
                // Redirects only after a successful import; on failure the message is written and
                // the page stays.
                btnCancel_Click(null,new EventArgs());
            }
            catch (Exception ex)
            {

                Response.Write(ex.Message);
            }
        }

        private XmlDocument LoadList()
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = CommonFunction.LoadRootNode(document, "<module_list></module_list>");

            string sql = "SELECT * FROM SYS_Module";
            DataTable dt = DataFactory.SelectTable(sql);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                XmlElement nNew = document.CreateElement("module");

                string moduleid = dt.Rows[i]["ModuleID"].ToString();
                // The view and edit links both carry the module ID as their argument.
                string link = UrlProvider.AdminUrl("module", "view", moduleid);
                string editLink = UrlProvider.AdminUrl("module", "edit", moduleid);
                CommonFunction.AddNode(document, nNew, "link", link);
                CommonFunction.AddNode(document, nNew, "edit_link", editLink);

                CommonFunction.AddNode(document, nNew, "ModuleID", moduleid);
                CommonFunction.AddNode(document, nNew, "Name", dt.Rows[i]["Name"].ToString());
                CommonFunction.AddNode(document, nNew, "Description", dt.Rows[i]["Description"].ToString());
                // Rows at even indexes 0, 2, 4 are flagged odd=true.
                if (CommonFunction.mod(i, 2) == 0)
                    CommonFunction.AddNode(document, nNew, "odd", "true");
                root.AppendChild(nNew);
            }

            return document;

        }

        private void BindControls()
        {
            // Physical path of the site root, which is stripped from each found file to turn it
            // back into a virtual path.
            string root=Server.MapPath(UrlProvider.RootFolder);
            string setupFolder = Server.MapPath(UrlProvider.RootFolder + "/setup");
            string[] files = Directory.GetFiles(setupFolder, "*.xml", SearchOption.AllDirectories);
            for(int i=0; i<files.Length;i++)
            {
                files[i] = files[i].Replace(root, "");
                files[i] = UrlProvider.RootFolder + files[i].Replace("\\","/");
                ddlDefinions.Items.Add(new ListItem(files[i],files[i]));
            }            
        }
        private void module_list_Load(object sender, EventArgs e)
        {
            try
            {
                if (!this.Page.IsPostBack)
                {
                    // Bound only on the first request; the import postback relies on view state to
                    // keep the items and the selection.
                    BindControls();
                    lnkNew.NavigateUrl = UrlProvider.AdminUrl("module", "edit");
                    XmlDocument document = LoadList();
                    string xsl = UrlProvider.RootFolder + "/portal/module/module_list.xsl";
                    CommonFunction.XMLTransform(xmlList, xsl, document);

                }
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }

    }
}
