/*
 * Edits one site's title, description and skin. The site is named by the ID query value, in which
 * the site list encodes dots as underscores, so the Load handler turns them back before loading
 * the SiteInfo. The skin drop-down is filled from the folders under portal/skins. Save and Delete
 * each clear a related cache and then call the Cancel handler to redirect to the site list; any
 * exception is shown in lblMessage.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using cylaria.Core;
using System.IO;

namespace cylaria.Module
{
    public class desktop_siteedit : System.Web.UI.UserControl
    {
        protected Label lblMessage;
        protected Label lblSiteName;
        protected TextBox txtTitle;
        protected TextBox txtDescription;
        protected DropDownList ddlSkin;
        protected Button btnSave;
        protected Button btnDelete;
        protected Button btnCancel;

        protected override void OnInit(EventArgs e)
        {
            this.btnCancel.Click += new EventHandler(btnCancel_Click);
            this.btnSave.Click += new EventHandler(btnSave_Click);
            this.btnDelete.Click += new EventHandler(btnDelete_Click);
            this.Load += new EventHandler(desktop_siteedit_Load);
            base.OnInit(e);
        }

        private void BindSkin()
        {
            // Each subfolder of portal/skins becomes one item, with text and value both taken from
            // ImageLib.GetFileName of its full path. The leading blank item stands for no skin.
            string skinPath = this.ResolveUrl("~/portal/skins/");
            string root = Server.MapPath(skinPath);
            DirectoryInfo dir = new DirectoryInfo(root);
            DirectoryInfo[] dirs = dir.GetDirectories();
            ddlSkin.Items.Add(new ListItem("", ""));
            for (int i = 0; i < dirs.Length; i++)
            {
                string skinfolder = ImageLib.GetFileName(dirs[i].FullName,'\\');
                ddlSkin.Items.Add(new ListItem(skinfolder, skinfolder));
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                SiteController sysSite = new SiteController();
                // The site name comes from the label filled at load, not from the query string.
                sysSite.Delete(lblSiteName.Text);
                DesktopController.RemoveCache();
                // Called directly to redirect back to the site list once the delete and cache
                // reset succeed.
                btnCancel_Click(null, new EventArgs());
            }
            catch (Exception ex)
            {
                lblMessage.Text = ex.Message;
                lblMessage.Visible = true;
            }
        }

        private void desktop_siteedit_Load(object sender, EventArgs e)
        {
            try
            {

                if (!this.Page.IsPostBack)
                {
                    // Without an ID nothing is bound, so the form and the skin list stay empty.
                    if (Request.QueryString["ID"] == null)
                        return;
                    // Must run before SelectedValue is set below, because a DropDownList can only
                    // select a value that is among its items.
                    BindSkin();
                    // Reverses the dot-to-underscore encoding from the site list, e.g. a_b_c
                    // becomes a.b.c.
                    string id = Request.QueryString["ID"].Replace("_",".");
                    SiteController site = new SiteController();
                    SiteInfo s = site.Load(id);
                    lblSiteName.Text = s.SiteName;
                    txtDescription.Text = s.Description;
                    txtTitle.Text = s.Title;
                    ddlSkin.SelectedValue = s.Skin;
                    // Client-side confirm: returning false stops the postback, so btnDelete_Click
                    // does not run when the user cancels.
                    btnDelete.Attributes.Add("onclick", "if(!confirm('Ban co chac chan xoa?')) {return false;};");

                }
            }
            catch (Exception ex)
            {

                lblMessage.Text = ex.Message;
                lblMessage.Visible = true;
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                SiteController site = new SiteController();
                // Only title, description, site name and skin are filled from the form before
                // Update.
                SiteInfo s = new SiteInfo();
                s.Title = txtTitle.Text.Trim();
                s.Description = txtDescription.Text.Trim();
                s.SiteName = lblSiteName.Text;
                s.Skin = ddlSkin.SelectedValue;
                site.Update(s);
                // Clears the cached admin skin path for this site so a changed skin is picked up
                // on the next lookup.
                DataCache.RemoveCache("ADMIN_SKIN_PATH_" + s.SiteName);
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
            string listUrl = UrlProvider.AdminUrl("desktop", "sitelist");
            Response.Redirect(listUrl);
        }
    }
}
