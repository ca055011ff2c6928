/*
 * Lets an administrator add a window to the current desktop by picking a module, one of its
 * viewable actions and a target panel. Modules are bound on the first request, and actions are
 * rebound whenever the module selection changes. Panels are rebound each time PortalUtils raises
 * UpdatePanels, to which the Load handler subscribes on every request. Adding inserts the window,
 * clears the portlet list cache for that desktop and panel, and reloads the same URL.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using cylaria.Core;

namespace cylaria.Module
{
    public class panel_admin : System.Web.UI.UserControl
    {
        protected DropDownList ddlModule;
        protected DropDownList ddlAction;
        protected DropDownList ddlPanel;
        protected Button btnAdd;
        protected Button btnAdmin;

        protected override void OnInit(EventArgs e)
        {
            this.Load += new EventHandler(panel_admin_Load);
            this.btnAdd.Click += new EventHandler(btnAdd_Click);
            this.btnAdmin.Click += new EventHandler(btnAdmin_Click);
            this.ddlModule.SelectedIndexChanged += new EventHandler(ddlModule_SelectedIndexChanged);
            base.OnInit(e);
        }

        private void btnAdmin_Click(object sender, EventArgs e)
        {
            string adminUrl = UrlProvider.AdminUrl("admin", "functions");
            Response.Redirect(adminUrl);
        }

        private void ddlModule_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindAction();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // Nothing happens until an action is picked; the blank module entry yields an
                // empty action list.
                if (ddlAction.SelectedValue != "")
                {
                    int desktopID = PortalUtils.CurrentDesktopID;
                    WindowInfo w = new WindowInfo();
                    w.DesktopID = desktopID;
                    w.ActionID = Convert.ToInt32(ddlAction.SelectedValue);
                    // New windows start with a fixed title and take the chosen panel's control ID
                    // as their panel side.
                    w.Title = "New Windows";
                    w.PanelSide = ddlPanel.SelectedValue;
                    WindowController c = new WindowController();
                    c.Insert(w);
                    //xoa bo nho dem
                    string cachekey = PortalUtils.PortletListCacheKey(desktopID, w.PanelSide);
                    // Removing the cached portlet list for this desktop and panel lets the new
                    // window appear on the reload.
                    DataCache.RemoveCache(cachekey);

                    // Redirecting to the same URL reloads the page with a GET, so refreshing does
                    // not repeat the insert.
                    Response.Redirect(Request.RawUrl);
                }
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }

        private void BindModule()
        {
            string strSQL = "select ModuleID, Name from sys_module";
            DataTable dt = DataFactory.SelectTable(strSQL);
            // The leading blank item is the no-module choice, which BindAction treats as empty.
            ddlModule.Items.Add(new ListItem("", ""));
            for (int i = 0; i < dt.Rows.Count; i++)
                ddlModule.Items.Add(new ListItem(dt.Rows[i]["Name"].ToString(), dt.Rows[i]["ModuleID"].ToString()));

        }

        private void BindAction()
        {
            // Cleared first so that switching modules never leaves actions from the previous one.
            ddlAction.Items.Clear();
            if (ddlModule.SelectedValue != "")
            {
                // Joins actions to their domain and module and keeps only actions with IsView = 1.
                // Each item reads "domain - keyword" and carries the action ID.
                string strSQL = "SELECT    a.ID, d.Keyword as domain, a.Keyword " +
                    " FROM       SYS_Action a INNER JOIN " +
                    " SYS_Domain d ON a.DomainID = d.ID INNER JOIN" +
                    "  SYS_Module m ON d.ModuleID = m.ModuleID" +
                    "  WHERE     (m.ModuleID = @ModuleID) AND (a.IsView = 1)";
                DataParameter dp = new DataParameter("@ModuleID", ddlModule.SelectedValue);
                DataTable dt = DataFactory.SelectTable(strSQL, dp);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string strItem = dt.Rows[i]["domain"].ToString() + " - " + dt.Rows[i]["Keyword"].ToString();
                    ddlAction.Items.Add(new ListItem(strItem, dt.Rows[i]["ID"].ToString()));
                }
            }

        }

        private void BindPanel()
        {
            ddlPanel.Items.Clear();
            // Each entry of PortalUtils.Panels is cast to a Control and listed by its ID, used as
            // both text and value. With no panel list the drop-down stays empty.
            if (PortalUtils.Panels != null)
                for (int i = 0; i < PortalUtils.Panels.Count; i++)
                {
                    System.Web.UI.Control ctl=(System.Web.UI.Control)PortalUtils.Panels[i];
                    ddlPanel.Items.Add(new ListItem(ctl.ID, ctl.ID));
                }
        }

        private void panel_admin_Load(object sender, EventArgs e)
        {
            try
            {
                // Subscribed on every request, postbacks included, so the panels are bound
                // whenever UpdatePanels fires during this request.
                PortalUtils.UpdatePanels += new EventHandler(PortalUtils_UpdatePanels);
                if (!this.Page.IsPostBack)
                {
                    BindModule();
                }
            }
            catch (Exception ex)
            {

                Response.Write(ex.Message);
            }
        }

        private void PortalUtils_UpdatePanels(object sender, EventArgs e)
        {
            BindPanel();
        }
    }
}
