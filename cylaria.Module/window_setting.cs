/*
 * Hosts the settings control of an action inside the ph placeholder. It reads the settingpath of
 * the action named by query catID, prefixes the site root, loads that control as a WindowSetting
 * and hands it the window ID from query ID.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using cylaria.Core;

namespace cylaria.Module
{
	public class window_setting : System.Web.UI.UserControl
	{
        protected System.Web.UI.WebControls.PlaceHolder ph;
        #region Event

        protected override void OnInit(EventArgs e)
        {
            this.Load +=new EventHandler(window_setting_Load);
            base.OnInit(e);
        }
        private void window_setting_Load(object sender, EventArgs e)
        {
             // There is no postback check, because a dynamically loaded control has to be loaded
             // again on every request to keep its events and view state.
             try
            {
                string sqlCmd = "select settingpath from sys_action where id=@id";
                DataParameter parameter = new DataParameter("@id", Request.QueryString["catID"]);

                DataTable dt = DataFactory.SelectTable(sqlCmd, parameter);
                if (dt.Rows.Count > 0)
                {
                    string url = dt.Rows[0][0].ToString();
                    WindowSetting ctl = null;
                    try
                    {
                        // An empty path, which is the blank choice in action_edit, loads nothing;
                        // a load or cast failure writes its message and leaves ph empty.
                        if (url != "")
                        {
                            url = UrlProvider.RootFolder + url;
                            ctl = (WindowSetting)LoadControl(url);
                            ctl.WindowID = Convert.ToInt32(Request.QueryString["ID"]);
                        }
                    }
                    catch (Exception ex)
                    {
                        Response.Write(ex.Message);
                    }
                    if (ctl != null)
                        ph.Controls.Add(ctl);
                }
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }	

        }
        #endregion
    }
}
