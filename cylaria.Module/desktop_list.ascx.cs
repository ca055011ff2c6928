/*
 * Renders the admin list of desktops one page at a time and lets an administrator clear the cached
 * home-desktop name for the current site. On the first request the Load handler calls ShowPage.
 * ShowPage reads the 1-based pg query value, turns it into a 0-based index and sets up the pager
 * from CountPage. LoadList then fetches that page of SYS_Desktop rows and builds a desktop_list
 * XML document, which desktop_list.xsl turns into the xmlList markup. Errors in loading or
 * resetting are written straight into the response.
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
    public class desktop_list : System.Web.UI.UserControl
    {
        protected HyperLink lnkNew;
        protected Button btnResetHome;
        protected System.Web.UI.WebControls.Xml xmlList;
        /// <summary>
        /// Pager control; it is made visible only when there is more than one page.
        /// </summary>
        protected cylaria.Paging.vsPaging kpage;

        protected override void OnInit(EventArgs e)
        {
            this.Load += new EventHandler(desktop_list_Load);
            this.btnResetHome.Click += new EventHandler(btnResetHome_Click);
            base.OnInit(e);
        }

        private void btnResetHome_Click(object sender, EventArgs e)
        {
            try
            {
                // Drops the cached home desktop name for this site so the next lookup reads it
                // again; the alert script is registered only if this call does not throw.
                PortalUtils.RemoveHomepageDesktopNameCache(PortalUtils.SiteName);
                this.Page.ClientScript.RegisterClientScriptBlock(typeof(string), "thanhcong", "<script>alert('thanh cong');</script>");
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }

        private XmlDocument LoadList(int pg)
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = CommonFunction.LoadRootNode(document, "<desktop_list></desktop_list>");

            string sql = "SELECT * FROM SYS_Desktop Order By SiteName, OrderIndex";
            int pageSize = CommonFunction.PageSize;
            // pg is the 0-based page index from ShowPage. With a page size of 10 and pg = 2 (query
            // pg=3), the page starts at row 20.
            int firstRow = pageSize * pg;
            DataTable dt = DataFactory.LoadPage(sql, firstRow, pageSize);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                XmlElement nNew = document.CreateElement("desktop");

                string link = "http://" + dt.Rows[i]["SiteName"].ToString() + UrlProvider.DesktopUrl(dt.Rows[i]["DesktopName"].ToString());
                string editLink = UrlProvider.AdminUrl("desktop", "edit", dt.Rows[i]["ID"].ToString());
                CommonFunction.AddNode(document, nNew, "DesktopName", dt.Rows[i]["DesktopName"].ToString());
                CommonFunction.AddNode(document, nNew, "SiteName", dt.Rows[i]["SiteName"].ToString());
                CommonFunction.AddNode(document, nNew, "Title", dt.Rows[i]["Title"].ToString());
                CommonFunction.AddNode(document, nNew, "Description", dt.Rows[i]["Description"].ToString());
                CommonFunction.AddNode(document, nNew, "IsHome", dt.Rows[i]["IsHome"].ToString());
                CommonFunction.AddNode(document, nNew, "OrderIndex", dt.Rows[i]["OrderIndex"].ToString());
                CommonFunction.AddNode(document, nNew, "link", link);
                CommonFunction.AddNode(document, nNew, "edit_link", editLink);
                // Rows at even indexes 0, 2, 4 get an odd=true node for the stylesheet.
                if (CommonFunction.mod(i, 2) == 0)
                    CommonFunction.AddNode(document, nNew, "odd", "true");

                root.AppendChild(nNew);
            }

            return document;

        }

        /// <summary>
        /// Computes the page count by ceiling division of the row count by the page size. For 25
        /// rows at size 10, 25/10 = 2, and since 2*10 &lt; 25 the result becomes 3. A null scalar
        /// gives 0.
        /// </summary>
        public int CountPage()
        {
            string sql = "SELECT Count(ID) FROM SYS_Desktop";
            Object count = DataFactory.ExecuteScalar(sql);
            if (count != null)
            {
                int intRecordCount = Convert.ToInt32(count);
                int intPageSize = CommonFunction.PageSize;
                int pageCount = intRecordCount / intPageSize;
                if (intPageSize * pageCount < intRecordCount)
                    pageCount++;
                return pageCount;
            }
            else
                return 0;
        }
        private int ShowPage()
        {
            int pg = 0;
            if (Request.QueryString["pg"] != null)
                pg = Convert.ToInt32(Request.QueryString["pg"]) - 1;
            int intPageCount = CountPage();
            if (intPageCount > 1)
            {
                kpage.Visible = true;
                // The pattern carries the literal token @@page and is passed to the pager together
                // with the page count and the current 0-based index.
                string pattern = cylaria.Core.UrlProvider.RootFolder + "/desktop/list/" + cylaria.Core.UrlProvider.AdminPage + "?pg=@@page";
                kpage.showing(intPageCount, pg, pattern);
            }
            else
            {
                kpage.Visible = false;
            }
            return pg;
        }
        private void desktop_list_Load(object sender, EventArgs e)
        {
            // Runs only on the first request, so postbacks such as the reset button do not rebuild
            // the list here.
            if (!this.Page.IsPostBack)
            {
                try
                {
                    int pg = ShowPage();
                    lnkNew.NavigateUrl = UrlProvider.AdminUrl("desktop", "edit");
                    XmlDocument document = LoadList(pg);
                    string xsl = UrlProvider.RootFolder + "/portal/desktop/desktop_list.xsl";
                    CommonFunction.XMLTransform(xmlList, xsl, document);

                }
                catch (Exception ex)
                {
                    Response.Write(ex.Message);
                }
            }
        }
    }
}
