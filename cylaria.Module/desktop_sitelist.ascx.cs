/*
 * Lists every row of SYS_Site as XML and renders it with site_list.xsl, adding a public link, an
 * edit link and an alternating-row flag for each site. It runs only on the first request and
 * writes any error into the response.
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

namespace cylaria.Module
{
    public class desktop_sitelist : System.Web.UI.UserControl
    {
        protected HyperLink lnkNew;
        protected System.Web.UI.WebControls.Xml xmlList;

        protected override void OnInit(EventArgs e)
        {
            this.Load += new EventHandler(desktop_sitelist_Load);
            base.OnInit(e);
        }

        private XmlDocument LoadList()
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = CommonFunction.LoadRootNode(document, "<site_list></site_list>");

            string sql = "SELECT * FROM SYS_Site";
            DataTable dt = DataFactory.SelectTable(sql);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                XmlElement nNew = document.CreateElement("site");

                string siteName = dt.Rows[i]["SiteName"].ToString();
                string link = "http://www." + siteName;
                if (siteName == "localhost")
                    link = "http://localhost/";
                // Dots become underscores in the edit link's ID and desktop_siteedit turns them
                // back, e.g. a.b.c travels as a_b_c.
                string editLink = UrlProvider.AdminUrl("desktop", "siteedit", siteName.Replace(".", "_"));                
                CommonFunction.AddNode(document, nNew, "link", link);
                CommonFunction.AddNode(document, nNew, "edit_link", editLink);

                CommonFunction.AddNode(document, nNew, "SiteName", siteName);
                CommonFunction.AddNode(document, nNew, "Title", dt.Rows[i]["Title"].ToString());
                CommonFunction.AddNode(document, nNew, "Description", dt.Rows[i]["Description"].ToString());
                // Rows at even indexes 0, 2, 4 get odd=true, as in the desktop list.
                if (CommonFunction.mod(i, 2) == 0)
                    CommonFunction.AddNode(document, nNew, "odd", "true");

                root.AppendChild(nNew);
            }

            return document;

        }

        private void desktop_sitelist_Load(object sender, EventArgs e)
        {
            try
            {
                if (!this.Page.IsPostBack)
                {
                    // The new-site link points to the sitenew action.
                    lnkNew.NavigateUrl = UrlProvider.AdminUrl("desktop", "sitenew");
                    XmlDocument document = LoadList();
                    string xsl = UrlProvider.RootFolder + "/portal/desktop/site_list.xsl";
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
