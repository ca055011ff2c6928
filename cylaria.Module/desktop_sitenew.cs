/*
 * Creates a new site together with its first desktop. On the first request, Load fills the skin
 * list from the folders under ~/portal/skins/. Save normalizes the site name and refuses a name
 * that already exists. It then inserts the site, inserts a "Home" desktop for it marked as the
 * home page, clears the cached desktop collection and redirects to the admin site list through the
 * Cancel handler. Errors and the duplicate notice are shown in lblMessage instead of being written
 * to the response.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using cylaria.Core;

namespace cylaria.Module
{
    /// <summary>
    /// Summary description for desktop_sitenew.
    /// </summary>
    public class desktop_sitenew : System.Web.UI.UserControl
    {       
        protected Label lblMessage;
        protected TextBox txtSiteName;
        protected TextBox txtTitle;
        protected TextBox txtDescription;
        protected DropDownList ddlSkin;
        protected Button btnSave;
        protected Button btnCancel;

        protected override void OnInit(EventArgs e)
        {
            // The handlers are attached before base.OnInit, so they are in place before Load and
            // the postback events.
            btnCancel.Click+=new EventHandler(btnCancel_Click);
            btnSave.Click+=new EventHandler(btnSave_Click);
            this.Load += new System.EventHandler(desktop_sitenew_Load);
            base.OnInit(e);
        }

        private void BindSkin()
        {
            string skinPath = this.ResolveUrl("~/portal/skins/");
            string skinsFolder = Server.MapPath(skinPath);
            DirectoryInfo dir = new DirectoryInfo(skinsFolder);
            DirectoryInfo[] dirs = dir.GetDirectories();
            // The empty first entry allows a site to be saved without choosing a skin.
            ddlSkin.Items.Add(new ListItem("", ""));
            for (int i = 0; i < dirs.Length; i++)
            {
                // Splitting on '\\' and on the platform's separator takes the last segment of the
                // path, i.e. the skin's folder name.
                string name = ImageLib.GetFileName(dirs[i].FullName, '\\');
                ddlSkin.Items.Add(new ListItem(name, name )  );                
            }

        }
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Trimming and lower-casing come first, so the existence check and the insert use
                // the same name; for example, " Shop " is stored as "shop".
                string siteName = txtSiteName.Text.Trim().ToLower();
                SiteController ctlSite = new SiteController();
                SiteInfo siteInfo = ctlSite.Load(siteName);
                if (siteInfo != null)
                {
                    lblMessage.Text = "Da ton tai website voi ten nay, ban vui long chon ten khac";
                    lblMessage.Visible = true;
                    return;
                }
                SiteInfo si = new SiteInfo();
                si.SiteName = siteName;
                si.Title = txtTitle.Text;
                si.Description = txtDescription.Text.Trim();
                si.Skin = ddlSkin.SelectedValue;
                ctlSite.Insert(si);
                DesktopInfo desktop = new DesktopInfo();
                // Each new site gets a desktop named "Home", flagged as home, with order 1 and no
                // path set.
                desktop.DesktopName  = "Home";
                desktop.Description = si.Description;
                desktop.IsHome = true;
                desktop.Title = si.Title;
                desktop.SiteName = si.SiteName;
                desktop.OrderIndex = 1;
                DesktopController ctlDesktop = new DesktopController();
                ctlDesktop.Insert(desktop);
                // The cached desktop collection is dropped so that the new Home desktop is picked
                // up on the next read.
                DataCache.RemoveCache(DesktopController.DesktopCollectionCacheKey);
                // The Cancel handler is reused only for its redirect to the site list; it does not
                // use its arguments.
                btnCancel_Click(null, new EventArgs());
            }
            catch (Exception ex)
            {
                lblMessage.Text = ex.Message;
                lblMessage.Visible = true;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            string url =UrlProvider.AdminUrl ("desktop","sitelist");
            Response.Redirect(url);
        }

        private void desktop_sitenew_Load(object sender, System.EventArgs e)
        {
            try
            {
                // The skin list is built only on the first request; on postback the items and the
                // selected skin come back from view state.
                if (!this.Page.IsPostBack)
                {                    
                    
                    BindSkin();
                }
            }
            catch (Exception ex)
            {
                lblMessage.Text = ex.Message;
                lblMessage.Visible = true;
            }
        }
       
    }
}
