/*
 * An ASP.NET page that hosts an admin user control chosen by the "domain" and "action" query
 * string values. On Load it subscribes to a shared head-add event and adds stylesheet and script
 * tags to the metadata placeholder. It then loads the current skin's header and footer when their
 * files exist, and loads the admin control into the admin placeholder. Four fixed domain keywords
 * map to built-in control paths, and any other keyword is resolved by a database lookup. The Load
 * subscription is removed again on Unload.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using cylaria.Core;
namespace cylaria.Control
{
    public class vsadmin : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.PlaceHolder phAdminPanel;
        protected System.Web.UI.WebControls.PlaceHolder phMetaData;
        protected System.Web.UI.WebControls.PlaceHolder phHeader;
        protected System.Web.UI.WebControls.PlaceHolder phFooter;
        protected override void OnInit(EventArgs e)
        {
            // The handler registered here runs in the page's Load phase, which is where all
            // dynamic controls on this page are added.
            this.Load += new System.EventHandler(vsadmin_Load);
            base.OnInit(e);
        }
        // The page leaves the static event when it is done, so it can be collected.
        protected override void OnUnload(EventArgs e)
        {
            cylaria.Core.CommonFunction.HtmlHeadAdd -= new System.EventHandler(this.CommonFunction_HtmlHeadAdd);
            base.OnUnload(e);
        }
        /// <summary>
        /// Finds the control path for the domain and current action keywords by joining the domain
        /// and action tables. ExecuteScalar yields null when no row matches, which becomes "" so
        /// the caller can skip loading.
        /// </summary>
        private string GetAdminPath(string domain)
        {
            string action = Request.QueryString["action"];

            string sql = "SELECT     a.ControlPath  FROM         SYS_Domain d INNER JOIN  SYS_Action a ON d.ID = a.DomainID  WHERE     (d.Keyword = @Domain) AND (a.Keyword = @Action)";
            DataParameter[] p = new DataParameter[2];
            p[0] = new DataParameter("@Domain", domain);
            p[1] = new DataParameter("@Action", action);
            object adminPath = DataFactory.ExecuteScalar(sql, p);
            if (adminPath != null) return adminPath.ToString();
            return "";
        }
        private string getPath(string domain)
        {
            string adminpath = "";
            // Matching ignores case and surrounding spaces, so " Site " resolves to the same
            // desktop control as "desktop".
            switch (domain.ToLower().Trim())
            {
                case "desktop":
                case "site":
                    adminpath = UrlProvider.RootFolder + "/portal/desktop" + "/desktop.ascx";
                    break;
                case "module":
                    adminpath = UrlProvider.RootFolder + "/portal/module" + "/moduledesktop.ascx";
                    break;
                case "user":
                    adminpath = UrlProvider.RootFolder + "/portal/users" + "/userdesktops.ascx";
                    break;
                case "admin":
                    adminpath = UrlProvider.RootFolder + "/portal/admin" + "/admindesktop.ascx";
                    break;
                default:
                    adminpath = GetAdminPath(domain);
                    // The stored path is appended to RootFolder with no separator added. An empty
                    // result stays empty so nothing is loaded.
                    if (adminpath != "") adminpath = UrlProvider.RootFolder + adminpath;
                    break;
            }
            return adminpath;
        }
        private void AdminArea()
        {
                        // With no domain value, or with a domain that resolves to "", the admin
                        // placeholder stays empty.
                        string domain = Request.QueryString["domain"];
            if (domain != null)
            {
                string adminpath = getPath(domain);
                if (adminpath != "")
                {
                    UserControl ctl = (System.Web.UI.UserControl)this.LoadControl(adminpath);
                    this.phAdminPanel.Controls.Add(ctl);
                }
            }

        }
        private void AddHeaderFooter()
        {
            string currentSkin = PortalUtils.CurrentSkinPath;
            // The skin path is used as a plain prefix, so it must end with a separator for these
            // file names to resolve.
            string headerfile = currentSkin + "theheader.ascx";
            // The header and footer are optional per skin, and each is loaded only when its mapped
            // file exists on disk.
            if (System.IO.File.Exists(Server.MapPath(headerfile)))
            {
                UserControl ctlheader = (System.Web.UI.UserControl)this.LoadControl(headerfile);
                this.phHeader.Controls.Add(ctlheader);
            }
            string footerfile = currentSkin + "thefooter.ascx";
            if (System.IO.File.Exists(Server.MapPath(footerfile)))
            {
                UserControl ctlfooter = (System.Web.UI.UserControl)this.LoadControl(footerfile);
                this.phFooter.Controls.Add(ctlfooter);
            }
            string csslink = currentSkin + "desktop.css";
            // This is added after the default stylesheet and scripts from Load, so it comes last
            // among those tags and its rules follow default.css in the cascade.
            AddTag("<link href=\"" + csslink + "\" rel=\"stylesheet\">");
        }
        private void vsadmin_Load(object sender, System.EventArgs e)
        {
            // Added tags are not kept across postbacks, so the shared stylesheet and scripts,
            // header, footer, skin stylesheet and admin panel are rebuilt on every request.
            cylaria.Core.CommonFunction.HtmlHeadAdd += new System.EventHandler(this.CommonFunction_HtmlHeadAdd);
            AddTag("<link href=\"" + UrlProvider.RootFolder + "/default.css\" rel=\"stylesheet\">");
            AddTag("<script src=\"" + UrlProvider.RootFolder + "/js/commonlib.js\"></script>");
            AddTag("<script src=\"" + UrlProvider.RootFolder + "/js/unikeyjs/vietuni8.js\"></script>");
            AddHeaderFooter();
            AdminArea();
        }
        private void AddTag(string tag)
        {
            // Each tag starts with a CRLF so every tag lands on its own line in the rendered head.
            phMetaData.Controls.Add(new LiteralControl("\r\n" + tag));
        }

        /// <summary>
        /// Each time the shared event is raised while this page is subscribed, another default.css
        /// link is appended. This is in addition to the one added on Load.
        /// </summary>
        private void CommonFunction_HtmlHeadAdd(object sender, System.EventArgs e)
        {
            AddTag("<link href=\"" + UrlProvider.RootFolder + "/default.css\" rel=\"stylesheet\">");
        }
    }
}
