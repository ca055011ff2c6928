/*
 * Admin form for one portal window, identified by the query string's lowercase id. The first load
 * lists the frame controls of the current skin and fills the title, frame flag and frame path from
 * sys_window. Save writes those three columns back and clears the cached portlet list of the
 * window's desktop. It then returns to that desktop through the Cancel handler.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using cylaria.Core;
using cylaria.Authentication;
using System.IO;

namespace cylaria.Module
{
    public class window_edit : System.Web.UI.UserControl
    {
        #region Control declaration

        protected System.Web.UI.WebControls.TextBox txtTitle;
        protected System.Web.UI.WebControls.CheckBox chkUseFrame;
        protected System.Web.UI.WebControls.DropDownList ddlFramePath;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnCancel;
        #endregion

        #region Event

        protected override void OnInit(EventArgs e)
        {
            btnSave.Click += new System.EventHandler(this.btnSave_Click);
            btnCancel.Click += new EventHandler(btnCancel_Click);
            this.Load += new System.EventHandler(this.window_edit_Load);
            
            base.OnInit(e);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Save also calls this handler after its update, with a null sender, so it relies only
            // on the query string.
            int winID = Convert.ToInt32(Request.QueryString["id"]);
            string desktop = PortalUtils.GetDesktopNameByWindowID(winID);
            Response.Redirect(UrlProvider.DesktopUrl(desktop));
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (!Authenticate.IsAdmin)
                {
                    Response.Write("You have not enough rith to acces this action");
                    return;
                }
                int winID = Convert.ToInt32(Request.QueryString["id"]);

                // The title is trimmed before saving; the frame path is whatever the list has
                // selected, even when the frame flag is off.
                string sqlCmd = "update sys_window set title=@title, useframe=@useframe, framepath=@framepath where id=@id";
                DataParameter[] parameters = new DataParameter[]{
                    new DataParameter("@title", txtTitle.Text.Trim())
                    , new DataParameter("@useframe", chkUseFrame.Checked)
                    , new DataParameter("@framepath",ddlFramePath.SelectedValue)
                    , new DataParameter ("@id",winID)};

                DataFactory.Execute(sqlCmd, parameters);
                // The cache is cleared only after the update succeeds and is keyed by the window's
                // desktop, so that desktop rebuilds its portlet list with the new values.
                DataCache.ResetPrefix(PortalUtils.PortletListCacheKey(PortalUtils.GetDesktopIDByWindowID(winID)));

                btnCancel_Click(null,new EventArgs());
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }


        private void LoadAllFrames()
        {
            // The frame folder is found by taking the skin's desktop path and replacing every
            // case-sensitive occurrence of desktop with frame.
            string searchDir = Server.MapPath(PortalUtils.CurrentSkinPath.Replace("desktop","frame"));

            string[] arr = Directory.GetFiles(searchDir, "*.ascx", SearchOption.AllDirectories);

            for (int i = 0; i < arr.Length; i++)
            {
                // Each item keeps the part of the path below the frame folder, with backslashes
                // turned into slashes, such as /box/plain.ascx for a file at box\plain.ascx under
                // it.
                arr[i] = arr[i].Replace(searchDir, "");
                arr[i] = arr[i].Replace("\\", "/");
                ListItem item = new ListItem(arr[i], arr[i]);
                ddlFramePath.Items.Add(item);
            }

        }

        private void LoadWindowData()
        {
            string sqlCmd = "select title, useframe, framepath from sys_window where id=@id";
            DataParameter parameter = new DataParameter("@id", Request.QueryString["id"]);

            DataTable dt = DataFactory.SelectTable(sqlCmd, parameter);
            if (dt.Rows.Count > 0)
            {
                txtTitle.Text = dt.Rows[0]["title"].ToString().Trim();

                try
                {
                    // A stored frame path that is not in the list makes this assignment throw; the
                    // empty catch keeps the default selection.
                    ddlFramePath.SelectedValue = dt.Rows[0]["framepath"].ToString();
                }
                catch
                { }
                
                // A NULL useframe makes Convert.ToBoolean throw, and the Load catch writes the
                // message.
                chkUseFrame.Checked = Convert.ToBoolean(dt.Rows[0]["useframe"]);
            }
        }
        #endregion

        #region Action's Method

        private void window_edit_Load(object sender, EventArgs e)
        {
            try
            {
                //Authentication Section
                cylaria.Authentication.Authenticate auth = new Authentication.Authenticate();
                if (!Authenticate.IsAdmin)
                {
                    Response.Write("You have not enough rith to acces this action");
                    return;
                }

                if (!this.Page.IsPostBack)
                {
                    //Load cac file ascx trong phan Frame
                    LoadAllFrames();
                    // The frames must be listed before the window data, or there would be no item
                    // for the stored path to select.
                    LoadWindowData();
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
