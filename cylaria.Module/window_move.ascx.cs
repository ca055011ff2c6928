/*
 * Applies one change to a portal window, chosen by the catID query value for the window given in
 * ID. The change is a move up or down within its panel, a delete, a copy, or, for any other value,
 * a move to the panel of that name. Before the change the portlet list cache for the window's
 * desktop is reset by prefix. Afterwards the browser is sent back to the referring path or to the
 * home URL. Only administrators get past the first check, and the reordering runs inside a
 * transaction that is rolled back on any error.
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
using cylaria.Authentication;

namespace cylaria.Module
{
    public class window_move : System.Web.UI.UserControl
    {
        protected override void OnInit(EventArgs e)
        {
            this.Load += new EventHandler(window_move_Load);
            base.OnInit(e);
        }

        private void MovePanel(string windowid, string panelside)
        {
            // Only the panel side changes; the window keeps its old OrderIndex within the new
            // panel.
            string strSQL = "update sys_window set panelside = @panelside where id = @id";
            DataParameter[] ps = new DataParameter[2];
            ps[0] = new DataParameter("@panelside", panelside);
            ps[1] = new DataParameter("@id", windowid);
            DataFactory.Execute(strSQL, ps);
        }

        /// <summary>
        /// Returns the index of the row whose id matches as a string, or -1 when the window is not
        /// in the table.
        /// </summary>
        private int findwindow(string windowid, DataTable dt)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
                if (dt.Rows[i]["id"].ToString() == windowid)
                    return i;
            return -1;
        }

        /// <summary>
        /// Swaps the first two columns of two rows. In MoveUpdown's query these are ID and
        /// OrderIndex, so the two rows trade places.
        /// </summary>
        private void exchangevalue(DataTable dt, int from, int to)
        {
            //backup
            object tmp = dt.Rows[from][0];
            dt.Rows[from][0] = dt.Rows[to][0];
            dt.Rows[to][0] = tmp;
            tmp = dt.Rows[from][1];
            dt.Rows[from][1] = dt.Rows[to][1];
            dt.Rows[to][1] = tmp;
        }

        /// <summary>
        /// moveup == false then movedown
        /// </summary>
        /// <param name="windowid"></param>
        /// <param name="moveup"></param>
        private void MoveUpdown(string windowid, bool moveup)
        {
            // Example: rows ordered (A,0),(B,1),(C,2). Moving B up swaps rows 0 and 1 to give
            // (B,1),(A,0),(C,2), and the renumbering below writes B=0, A=1, C=2. Reads and writes
            // share one transaction, so the order is rewritten as a whole or not at all.
            DataTransaction tnx = new DataTransaction();
            try
            {
                tnx.BeginTransaction();

                string strSQL = "select desktopid, panelside from sys_window where id = @id";
                DataParameter dp = new DataParameter("@id", windowid);
                DataTable window = tnx.Select(strSQL, dp);
                // Throws if no window has this ID; the catch rolls back and rethrows.
                string desktopid=window.Rows[0]["desktopid"].ToString();
                string panelside = window.Rows[0]["panelside"].ToString();

                strSQL = "SELECT ID, OrderIndex FROM SYS_Window WHERE (DesktopID = @DesktopID) AND (PanelSide = @PanelSide) ORDER BY OrderIndex";
                DataParameter[] ps = new DataParameter[2];
                ps[0] = new DataParameter("@DesktopID", desktopid);
                ps[1] = new DataParameter("@PanelSide", panelside);
                DataTable dt = tnx.Select(strSQL, ps);
                int findresult = findwindow(windowid, dt);
                if (moveup)
                {
                    // The first window cannot move up and the last cannot move down; in those
                    // cases the rows stay in place and are only renumbered.
                    if (findresult > 0)
                        exchangevalue(dt, findresult, findresult - 1);
                }
                else
                {
                    if (findresult < dt.Rows.Count - 1)
                        exchangevalue(dt, findresult, findresult + 1);
                }

                // Every window in the panel gets its row position as OrderIndex, which also closes
                // gaps: indexes 3, 7, 9 become 0, 1, 2.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    strSQL = "update sys_window set orderindex=@orderindex where id=@id";
                    DataParameter[] pd = new DataParameter[2];
                    pd[0] = new DataParameter("@orderindex", i);
                    pd[1] = new DataParameter("@id", dt.Rows[i]["ID"]);
                    tnx.Execute(strSQL, pd);
                }
                tnx.Commit();
            }
            catch (Exception ex)
            {
                tnx.Rollback();
                string s = ex.Message;
                // Rethrown after the rollback, so the Load handler writes the message instead of
                // redirecting.
                throw;
            }
        }

        private void Delete(string windowid)
        {
            string strSQL = "delete from sys_window where ID=@windowid";
            DataParameter dp = new DataParameter("@windowid", windowid);
            DataFactory.Execute(strSQL, dp);
        }

        private void Copy(string windowid)
        {
            // Copies the window's action, frame settings, order index, panel side and title into a
            // new window on the same desktop; an unknown ID does nothing.
            string strSQL = "SELECT * FROM SYS_Window WHERE ID=@ID";
            DataParameter dp = new DataParameter("@ID", windowid);
            DataTable dt = DataFactory.SelectTable(strSQL, dp);
            if (dt.Rows.Count > 0)
            {
                int desktopID=Convert.ToInt32(dt.Rows[0]["DesktopID"]);
                WindowInfo w= new WindowInfo();
                w.ActionID=Convert.ToInt32(dt.Rows[0]["ActionID"]);
                w.DesktopID=desktopID;
                w.FramePath=dt.Rows[0]["FramePath"].ToString();
                w.OrderIndex=Convert.ToInt32(dt.Rows[0]["OrderIndex"]);
                w.PanelSide=dt.Rows[0]["PanelSide"].ToString();
                w.Title=dt.Rows[0]["Title"].ToString();
                w.UseFrame=Convert.ToBoolean(dt.Rows[0]["UseFrame"]);

                WindowController wc = new WindowController();
                wc.Insert(w);
            }
        }

        private void window_move_Load(object sender, EventArgs e)
        {
            try
            {
                Authenticate auth = new Authenticate();
                if (!Authenticate.IsAdmin)
                {
                    // Non-admins get a message and no redirect.
                    Response.Write("You have not enough rith to acces this action");
                    return;
                }
                else
                {
                    string windowid = Request.QueryString["ID"];
                    string moveaction = Request.QueryString["catID"];
                    // A non-numeric ID throws here and is reported by the catch before anything
                    // changes.
                    int winid=Convert.ToInt32(windowid);
                    int desktopid=PortalUtils.GetDesktopIDByWindowID(winid);
                    string cachekey=PortalUtils.PortletListCacheKey(desktopid);
                    // The key is built from the desktop ID alone, with no panel, and is reset as a
                    // prefix before any change is made.
                    DataCache.ResetPrefix(cachekey);
                    
                    switch (moveaction)
                    {
                        case "up":
                            MoveUpdown(windowid, true);
                            break;
                        case "down":
                            MoveUpdown(windowid, false);
                            break;
                        case "delete":
                            Delete(windowid);
                            break;
                        case "copy":
                            Copy(windowid);
                            break;
                        // Any other value, including a missing catID, is taken as the name of the
                        // target panel.
                        default:
                            MovePanel(windowid, moveaction);
                            break;
                    }
                }
                // Only the path and query of the referrer are kept for the redirect; with no
                // referrer it goes to the home URL.
                string referrer="";
                if (Request.UrlReferrer!=null)
                {
                    if (Request.UrlReferrer.PathAndQuery!=null)
                        referrer=Request.UrlReferrer.PathAndQuery;
                }
                if (referrer=="")
                    referrer=UrlProvider.HomeUrl;
                    
                Response.Redirect(referrer);
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }

        }

    }
}
