/*
 * Main portal page. Each Load subscribes to CommonFunction's static title and head events and adds
 * the default stylesheet and two script tags to phMetaData. It then resolves the current desktop:
 * it sets the title and description meta tag, logs the visitor IP on the home desktop when
 * enabled, adds the skin's desktop.css, and loads the desktop layout control. When there is no
 * current desktop, it looks the site name up in SYS_Alias and redirects to the mapped site.
 * Administrators also get an admin panel control. Head tags are LiteralControls in phMetaData,
 * which FindInHead searches by substring.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using cylaria.Core;
using System.Web.Configuration;
using cylaria.Authentication;

namespace cylaria.Control
{
    public class vsdefault : System.Web.UI.Page
    {
        protected cylaria.Core.vsHtmlForm aspnetForm;
        protected System.Web.UI.WebControls.PlaceHolder phAdmin;
        protected System.Web.UI.WebControls.PlaceHolder phDesktop;
        protected System.Web.UI.WebControls.PlaceHolder phMetaData;

        private void RunLogIP()
        {
            // Logging is on only when the writelogs setting reads true. A missing setting gives
            // null, which Convert.ToBoolean turns into false; other text throws and ends in the
            // Load catch.
            bool isWrite = Convert.ToBoolean(WebConfigurationManager.AppSettings["writelogs"]);
            if (!isWrite) return;
            LogWriter wr = LogWriter.Load();
            wr.CheckIP(Request.UserHostAddress); ;
        }

        /// <summary>
        /// Returns the layout control path: the skin path plus DesktopPath, or plus default.ascx
        /// when DesktopPath is empty. For example, "/skins/blue/" with an empty DesktopPath gives
        /// "/skins/blue/default.ascx". It also sets the title and description tags. An empty result
        /// means there is no current desktop.
        /// </summary>
        private string GetDesktopPath()
        {
            DesktopInfo deskInfo = PortalUtils.CurrentDesktop;

            if (deskInfo != null)
            {
                // IP logging runs only for the home desktop.
                if (deskInfo.IsHome) RunLogIP();
                AddSpecialTag("title", deskInfo.Title);
                AddSpecialTag("description", deskInfo.Description);

                string buff = "";
                if (deskInfo.DesktopPath != "")
                {
                    buff = PortalUtils.CurrentSkinPath + deskInfo.DesktopPath;
                    return buff;
                }
                else
                    return PortalUtils.CurrentSkinPath + "default.ascx";

            }
            return "";
        }

        private void SetDesktopCSS()
        {
            string cssFile = PortalUtils.CurrentSkinPath + "desktop.css";
            string csslink = "<link href=\"" + cssFile + "\" rel=\"stylesheet\">";
            AddTag(csslink);
        }


        private void transfer_to_site()
        {
            // thuc hien viec alias
            string sql = "SELECT * FROM SYS_Alias";
            DataTable dtbl = cylaria.Core.DataFactory.SelectTable(sql);
            for (int i = 0; i < dtbl.Rows.Count; i++)
            {
                if (dtbl.Rows[i]["Alias"].ToString().ToLower() == PortalUtils.SiteName)
                {
                    // redirect den site moi
                    string newURL = "http://" + dtbl.Rows[i]["Site"].ToString();
                    Response.Redirect(newURL);
                    return;
                }
            }
        }

        private void DesktopArea()
        {
            string desktop = GetDesktopPath();
            if (desktop != "")
            {
                SetDesktopCSS();
                // Added during the page's Load, the layout catches up through its Init and Load at
                // once, so its panels are filled in this same request.
                UserControl vsparent = (UserControl)this.LoadControl(desktop);
                phDesktop.Controls.Add(vsparent);
            }
            else
            {
                // neu khong co desktop thi chuyen sang site khac
                transfer_to_site();
            }

            // Only Authenticate.IsAdmin is checked here; the site-admin flag that vsdesktop also
            // accepts does not load this panel.
            if (Authenticate.IsAdmin)
            {
                UserControl panel = (UserControl)this.LoadControl(UrlProvider.RootFolder + "/portal/controls/panel_admin.ascx");
                phAdmin.Controls.Add(panel);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            this.Load += new System.EventHandler(this.vsdefault_Load);
            base.OnInit(e);
        }

        // The page leaves the static events when it is done, so it can be collected.
        protected override void OnUnload(EventArgs e)
        {
            // A delegate built from the same method and instance compares equal, so these removals
            // detach the handlers added in vsdefault_Load.
            CommonFunction.HtmlTitleChange -= new EventHandler(CommonFunction_HtmlTitleChange);
            CommonFunction.HtmlHeadAdd -= new EventHandler(CommonFunction_HtmlHeadAdd);
            base.OnUnload(e);
        }

        private void vsdefault_Load(object sender, EventArgs e)
        {
            try
            {
                // Added tags are not kept across postbacks, so every request adds them.
                CommonFunction.HtmlTitleChange += new EventHandler(CommonFunction_HtmlTitleChange);
                CommonFunction.HtmlHeadAdd += new EventHandler(CommonFunction_HtmlHeadAdd);

                // Added before DesktopArea, so these tags come before the skin's desktop.css in
                // the head.
                AddTag("<link href=\"" + UrlProvider.RootFolder + "/default.css\" rel=\"stylesheet\">");
                AddTag("<script src=\"" + UrlProvider.RootFolder + "/js/commonlib.js\"></script>");
                AddTag("<script src=\"" + UrlProvider.RootFolder + "/js/unikeyjs/vietuni8.js\"></script>");

                DesktopArea();

            }
            catch (Exception ex)
            {
                Response.Write("desktop loi : " + ex.Message);
            }
        }

        #region Add Meta tags
        /// <summary>
        /// The sender's ToString text is the markup appended, so whoever raises HtmlHeadAdd passes
        /// the tag itself as sender.
        /// </summary>
        private void CommonFunction_HtmlHeadAdd(object sender, System.EventArgs e)
        {
            AddTag(sender.ToString());
        }

        private void AddTag(string tag)
        {
            phMetaData.Controls.Add(new LiteralControl("\r\n" + tag));
        }

        /// <summary>
        /// Returns the first literal whose lower-cased text contains the tag name anywhere; for
        /// example, "keyword" matches a literal holding a meta tag named keyword. Every child of
        /// phMetaData is cast to LiteralControl, so a control of another type there throws.
        /// </summary>
        private LiteralControl FindInHead(string tagname)
        {
            for (int i = 0; i < phMetaData.Controls.Count; i++)
            {
                string val = ((LiteralControl)this.phMetaData.Controls[i]).Text.ToLower();
                if (val.IndexOf(tagname) >= 0)
                {
                    return (LiteralControl)this.phMetaData.Controls[i];
                }
            }
            return null;
        }

        /// <summary>
        /// A title goes to the page header. Any other name becomes a meta tag: an existing literal
        /// found by FindInHead is overwritten, otherwise a new one is appended.
        /// </summary>
        private void AddSpecialTag(string tagname, string val)
        {
            tagname = tagname.ToLower().Trim();

            if (tagname == "title")
            {
                // Page.Header is null unless the page has a server-side head element.
                this.Page.Header.Title = val;
            }
            else
            {
                string mytag = "<meta name=\"" + tagname + "\" content=\"" + val + "\">";
                LiteralControl ctrl = FindInHead(tagname);

                if (ctrl != null)
                    ctrl.Text = mytag;
                else
                    phMetaData.Controls.Add(new LiteralControl("\r\n" + mytag));
            }
        }

        /// <summary>
        /// Reapplies the title, description and keyword tags from CommonFunction's current values;
        /// because it runs later, it overrides the title and description set from the desktop in
        /// GetDesktopPath.
        /// </summary>
        private void CommonFunction_HtmlTitleChange(object sender, System.EventArgs e)
        {
            AddSpecialTag("title", CommonFunction.HtmlTitle);
            AddSpecialTag("description", CommonFunction.HtmlDescription);
            AddSpecialTag("keyword", CommonFunction.HtmlKeyword);
        }
        #endregion
    }
}
