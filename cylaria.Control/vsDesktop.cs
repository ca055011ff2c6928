/*
 * Fills a desktop layout with portlets. On Load it collects its direct HTML children that have an
 * ID and are TD, DIV, SPAN or P elements, publishes that list as PortalUtils.Panels, and uses each
 * element's ID as a panel name. For each panel it reads the window rows for the current desktop
 * and that panel through a cache, ordered by OrderIndex. It adds each row either as a bare Window
 * control or wrapped in a skin Frame. Administrators also see a dotted outline and a header on
 * each panel, and bare windows get their admin menu.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using cylaria.Core;
using cylaria.Authentication;

namespace cylaria.Control
{
    public class vsdesktop : System.Web.UI.UserControl
    {
        /// <summary>
        /// Builds the frame path by replacing every "desktop" in the skin path with "frame" and
        /// appending FramePath. For example, "/skins/blue/desktop/" and "box.ascx" give
        /// "/skins/blue/frame/box.ascx". An empty FramePath returns empty, which makes AddPortlet
        /// skip the row.
        /// </summary>
        private string GetFramePath(string skin, string path)
        {
            if (path == "") return "";
            skin = skin.Replace("desktop", "frame");
            return skin + path;
        }

        /// <summary>
        /// Returns the window rows for one desktop and panel side, joined with the action's
        /// ControlPath and the action and domain keywords, aliased Action and Domain. The table is
        /// cached under a key built from both arguments with a lifetime value of 60 * 60 * 12 =
        /// 43200, so SYS_Window changes show only after that entry expires or is removed.
        /// </summary>
        private DataTable LoadData(int deskID, string panel)
        {
            string key = PortalUtils.PortletListCacheKey(deskID, panel);
            object cached = DataCache.GetCache(key);
            if (cached != null)
                return (DataTable)cached;
            else
            {
                    string sql =
                        "SELECT     w.*, a.ControlPath, a.DomainID, a.Keyword AS Action, d.Keyword AS Domain " +
                        " FROM         SYS_Window w INNER JOIN" +
                        "  SYS_Action a ON w.ActionID = a.ID INNER JOIN" +
                        "  SYS_Domain d ON a.DomainID = d.ID" +
                        " WHERE     (w.DesktopID = @DesktopID) AND (w.PanelSide = @PanelSide) order by w.OrderIndex";

                    // Both values are passed as parameters instead of being joined into the SQL
                    // text.
                    DataParameter[] parameter = new DataParameter[2];
                    parameter[0] = new DataParameter("@DesktopID", deskID);
                    parameter[1] = new DataParameter("@PanelSide", panel);


                    DataTable dtbl = DataFactory.SelectTable(sql, parameter);
                    DataCache.SetCache(key, dtbl, 60 * 60 * 12);
                    return dtbl;
            }
        }

        /// <summary>
        /// Adds one control per row to the panel element. Rows with UseFrame false load the
        /// action's control directly. Rows with UseFrame true load the skin frame, which loads the
        /// action's control itself when its own Load runs.
        /// </summary>
        private void AddPortlet(int deskID, string panel, HtmlControl area, bool isadmin)
        {
                if (isadmin)
                {
                    area.Attributes["style"] = "border:1px dotted;"; 
                    area.Controls.Add(new LiteralControl("<div class='panel_header'>" + panel + "</div>"));
                }

                DataTable dtbl = LoadData(deskID, panel);
                for (int j = 0; j < dtbl.Rows.Count; j++)
                {
                    bool useFrame = Convert.ToBoolean(dtbl.Rows[j]["UseFrame"]);
                    // ControlPath is stored relative to the root folder: the prefixed path is used
                    // to load the control, while a bare window receives the raw column as its
                    // ControlPath.
                    string controlPath = UrlProvider.RootFolder + dtbl.Rows[j]["ControlPath"].ToString();
                    if (!useFrame)
                    {
                        Window vswindows = (Window)this.LoadControl(controlPath);
                        vswindows.ActionID = Convert.ToInt32(dtbl.Rows[j]["ActionID"]);
                        vswindows.WindowID = Convert.ToInt32(dtbl.Rows[j]["ID"]);
                        vswindows.Panel = dtbl.Rows[j]["PanelSide"].ToString();
                        vswindows.ControlPath = dtbl.Rows[j]["ControlPath"].ToString();
                        vswindows.DesktopID = dtbl.Rows[j]["DesktopID"].ToString();
                        vswindows.Domain = dtbl.Rows[j]["Domain"].ToString();
                        vswindows.Action = dtbl.Rows[j]["Action"].ToString();
                        if (isadmin)
                            vswindows.ShowAdminMenu();
                        area.Controls.Add(vswindows);
                    }
                    else
                    {
                        // A framed row with an empty FramePath adds nothing to the panel.
                        string framePath = GetFramePath( PortalUtils.CurrentSkinPath, dtbl.Rows[j]["FramePath"].ToString());
                        if (framePath != "")
                        {
                            Frame frame = (Frame)this.LoadControl(framePath);
                            frame.ActionID = Convert.ToInt32(dtbl.Rows[j]["ActionID"]);
                            frame.WindowID = Convert.ToInt32(dtbl.Rows[j]["ID"]);
                            frame.Panel = dtbl.Rows[j]["PanelSide"].ToString();
                            // The frame gets the root-prefixed path because Frame_Load passes it
                            // straight to LoadControl.
                            frame.ControlPath = UrlProvider.RootFolder + dtbl.Rows[j]["ControlPath"].ToString();
                            frame.DesktopID = dtbl.Rows[j]["DesktopID"].ToString();
                            frame.Domain = dtbl.Rows[j]["Domain"].ToString();
                            frame.Action = dtbl.Rows[j]["Action"].ToString();
                            // The title is set before Add so that Frame_Load, which runs when the
                            // frame joins the loaded tree, can copy it to the window.
                            frame.SetTitle(dtbl.Rows[j]["Title"].ToString());
                            area.Controls.Add(frame);
                        }
                    }
                }
        }

        protected override void OnInit(EventArgs e)
        {
            this.Load += new System.EventHandler(this.vsdesktop_Load);
            base.OnInit(e);
        }

        private void vsdesktop_Load(object sender, EventArgs e)
        {
            try
            {
                // Reset before the scan, so if the scan throws, Panels stays null.
                PortalUtils.Panels = null;
                // load all panel name 
                ArrayList lpars = new ArrayList();
                // Only direct children are scanned; panel elements nested inside other server
                // controls are not found.
                foreach (System.Web.UI.Control ctl in this.Controls)
                {
                    if (ctl is System.Web.UI.HtmlControls.HtmlControl)
                    {
                        HtmlControl hc = (HtmlControl)ctl;
                        // Elements without an ID are skipped because the ID is the panel name used
                        // in the query.
                        if (hc.ID != null)
                        {
                            string tag = hc.TagName.ToUpper();
                            if (tag == "TD" ||tag == "DIV" || tag == "SPAN" || tag == "P")
                            {
                                lpars.Add(ctl);
                            }
                        }
                    }
                }
                PortalUtils.Panels = lpars;

                Authenticate au = new Authenticate();
                // Site administrators count as admins here: they get the panel outlines and
                // headers and the admin menus on bare windows.
                bool isadmin = Authenticate.IsAdmin || Authenticate.IsAdminSite;
                int defaultDeskID = PortalUtils.CurrentDesktopID;
                for (int i = 0; i < lpars.Count; i++)
                {
                    HtmlControl pan = (HtmlControl)lpars[i];
                    AddPortlet(defaultDeskID, pan.ID, pan, isadmin);
                }
            }
            catch(Exception ex)
            {
                // Any failure is written into the response as the bare message, and panels already
                // filled keep their content.
                Response.Write(ex.Message);
            }
        }
    }
}
