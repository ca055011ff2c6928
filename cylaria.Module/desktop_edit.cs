/*
 * Creates or edits one desktop record of a site, using the form fields declared below. On the
 * first request, Load fills the site list and the skin's .ascx path list, and when the query
 * string carries an ID it copies that desktop into the fields. The ID in the query string sets the
 * mode for Save and Delete as well: with an ID, Save updates that record, and without one it
 * inserts a new record. Save validates the name, rejects a name already used by another desktop of
 * the same site, writes the record and can mark it as the home page. Save and Delete both clear
 * the desktop cache and then redirect to the admin desktop list.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using cylaria.Core;
namespace cylaria.Module
{
    /// <summary>
    /// Summary description for desktop_edit.
    /// </summary>
    public class desktop_edit : System.Web.UI.UserControl
    {		
        protected DropDownList ddlSites;
        protected TextBox txtDesktopName;
        protected TextBox txtTitle;
        protected TextBox txtDescription;
        protected TextBox txtOrderIndex;
        protected CheckBox chkIsHome;
        protected DropDownList ddlPath;
        protected Button btnSave;
        protected Button btnDelete;
        protected Button btnBack;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // The button handlers are wired here, so the button controls must already exist from
            // the markup when OnInit runs.
            this.Load += new System.EventHandler(this.desktop_edit_Load);
            btnDelete.Click+=new EventHandler(btnDelete_Click);
            btnSave.Click+=new EventHandler(btnSave_Click);
            btnBack.Click+=new EventHandler(btnBack_Click);
        }
        void btnBack_Click(object sender,EventArgs e)
        {
            string url =UrlProvider.AdminUrl ("desktop","list");
            Response.Redirect(url);
        }

        /// <summary>
        /// Returns false after writing its own message to the response, so callers only need to
        /// stop.
        /// </summary>
        private bool validating()
        {
            // The trimmed name is written back into the textbox, so both the key check and the
            // later save and lookup use the trimmed value.
            txtDesktopName.Text = txtDesktopName.Text.Trim();            
            bool result = cylaria.Core.CommonFunction.validate_key(txtDesktopName.Text);
            if (result == false)
            {
                Response.Write("Desktopname is not valided, it's accept only chars 'a'..'z', 'A'..'Z', 0..9");
                return false;
            }

            result = (txtDesktopName.Text != "");
            if (result == false)
            {
                Response.Write("You can't left blank the value of Desktopname");
                return false;
            }

            
            return true;
        }
        
      void btnSave_Click(object sender,EventArgs e)
        {
            try
            {    
                // ki?m tra các tr??ng không cho phép tr?ng
                bool result;
                result = validating();
                if (result == false)
                    return;
                // ki?m tra desktop ?ã t?n t?i ch?a n?u là thêm m?i                 
                // luu desktop
                DesktopController ctlDT = new DesktopController();
                DesktopInfo desktop = new DesktopInfo();
                desktop.DesktopName = txtDesktopName.Text;                
                desktop.SiteName = ddlSites.SelectedValue;
                desktop.Description = txtDescription.Text;
                desktop.Title = txtTitle.Text;
                desktop.IsHome = chkIsHome.Checked;
                desktop.DesktopPath = ddlPath.SelectedValue;
                // Text that does not parse as a number is ignored, so OrderIndex keeps whatever
                // value DesktopInfo starts with.
                try
                {
                    desktop.OrderIndex = Convert.ToInt32(txtOrderIndex.Text);
                }
                catch
                {
                }
                // Kiem tra duplicate name .
                DesktopInfo checkdup = ctlDT.LoadDesktop(txtDesktopName.Text.Trim(),ddlSites.SelectedValue);
                // Convert.ToInt32 turns a missing ID into 0, so when inserting, any existing
                // desktop with this name counts as a duplicate; when editing, a match on the
                // record's own ID is allowed.
                if (checkdup != null && checkdup.ID != Convert.ToInt32(Request.QueryString["ID"]))
                {
                    Response.Write("duplicate desktopName, please choose other!");
                    return;
                }
                if (Request.QueryString["ID"] != null)
                {
                    // Update
                    desktop.ID = Convert.ToInt32(Request.QueryString["ID"]);
                    ctlDT.Update(desktop);
                }
                else
                {
                    ctlDT.Insert(desktop);
                }                
                // SetHomePage runs after the insert or update so that the record it targets by
                // name already exists in the store.
                if (chkIsHome.Checked==true)
                ctlDT.SetHomePage (desktop.DesktopName,ddlSites.SelectedValue);                
                // The cache is cleared only after all writes, so the list page reads the new data.
                DesktopController.RemoveCache();
                string url =UrlProvider.AdminUrl ("desktop","list");
                Response.Redirect(url);
            }
            catch(Exception ex)
            {
                Response.Write(ex.Message);
            }
        }
      void btnDelete_Click(object sender, EventArgs e)
      {
          try
          {
              // A non-numeric ID throws here and is reported through the catch below before
              // anything is deleted.
              int desktopID = System.Convert.ToInt32(Request.QueryString["ID"]);
              DesktopController ctlDT = new DesktopController();
              ctlDT.Delete(desktopID);
              DesktopController.RemoveCache();
              string url =UrlProvider.AdminUrl ("desktop","list");  
              Response.Redirect(url);
          }
          catch (Exception ex)
          {
              Response.Write(ex.Message);
          }
      }
      


       
      /// <summary>
      /// Return false if a skinfile is not a desktop
      /// </summary>
      private bool IsDesktop(string name)
      {
          // The match ignores case and looks anywhere in the relative path, so
          // "layouts\PageHeader.ascx" is excluded, and so is every file under a folder whose name
          // contains "footer".
          if (name.ToLower().IndexOf("header") >= 0)
              return false;
          if (name.ToLower().IndexOf("footer") >= 0)
              return false;
          return true;

      }
      private void LoadAllPath()
      {
          // Stripping this physical root from each file gives paths relative to the skin's desktop
          // folder, e.g. "C:\site\skins\blue\desktop\" plus "layouts\main.ascx" becomes "layouts\main.ascx".
          string desktopPath = Server.MapPath(cylaria.Core.PortalUtils.CurrentSkinPath);
          // AllDirectories makes the search recursive, so .ascx files in subfolders of the skin
          // are listed too.
          string[] files = System.IO.Directory.GetFiles(desktopPath, "*.ascx", System.IO.SearchOption.AllDirectories  );
          // The empty first entry lets a desktop be saved with no path selected.
          ddlPath.Items.Add(new ListItem("", ""));
          for (int i = 0; i < files.Length; i++)
          {
              files[i] = files[i].Replace(desktopPath, "");
              if (IsDesktop(files[i]))
                  ddlPath.Items.Add(new ListItem(files[i], files[i]));
          }
      }

   
        private void desktop_edit_Load(object sender, System.EventArgs e)
        {

            try
            {
                // The fields are filled only on the first request, so on postback the user's
                // edits, kept in view state, are not overwritten before Save reads them.
                if (!this.Page.IsPostBack)
                {
                    // Both lists are filled before any SelectedValue is set, because a
                    // DropDownList refuses a value it does not contain.
                    LoadAllPath();
                    cylaria.Core.PortalUtils.FillSites(ddlSites);
                    if (Request.QueryString["ID"] != null)
                    {
                        int desktopID = System.Convert.ToInt32(Request.QueryString["ID"]);
                        DesktopController ctlDesktop = new DesktopController();
                        DesktopInfo desktop = ctlDesktop.LoadID(desktopID);
                        ddlSites.SelectedValue = desktop.SiteName;
                        txtDesktopName.Text = desktop.DesktopName;
                        txtTitle.Text = desktop.Title;
                        txtDescription.Text = desktop.Description;
                        txtOrderIndex.Text = desktop.OrderIndex.ToString();
                        chkIsHome.Checked = desktop.IsHome;
                        // A stored path that is no longer in the skin folder would make the
                        // SelectedValue assignment throw; it is swallowed so that the empty entry
                        // stays selected.
                        try
                        {
                            ddlPath.SelectedValue = desktop.DesktopPath;
                        }
                        catch
                        {
                        }
                        btnDelete.Visible = true;                       
                        // If the browser confirmation is cancelled, the script returns false and
                        // the delete postback is not sent.
                        btnDelete.Attributes.Add("onclick", "if(!confirm('Ban co chac chan xoa?')) {return false;};");

                    }
                    else ddlSites.SelectedValue=cylaria.Core.PortalUtils.SiteName;                    
                }
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }

    }
}
