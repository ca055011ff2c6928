/*
 * First-run setup page. On first load it shows the site name, and it redirects home when the
 * USR_Users table already exists, so setup proceeds only on a database without that table. The
 * setup button checks the table again and validates the admin name and the matching passwords. It
 * then runs the bundled SQL script, inserts the super-admin user, the site and its home desktop,
 * and registers the DocumentHtml module with its domain and view action. Finally it opens a
 * welcome window filled from a setup HTML file. Each later step writes to tables the script
 * creates, so the order matters.
 */
using System;
using cylaria.Core;
using cylaria.Authentication;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace cylaria.Control
{
    public class vsSetup: System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Label lblError;
        protected System.Web.UI.WebControls.Label lblSiteName;
        protected System.Web.UI.WebControls.TextBox txtTitle;
        protected System.Web.UI.WebControls.TextBox txtDescription;
        protected System.Web.UI.WebControls.TextBox txtUserAdmin;
        protected System.Web.UI.WebControls.TextBox txtPassword;
        protected System.Web.UI.WebControls.TextBox txtConfirm;
        protected System.Web.UI.WebControls.TextBox txtFullName;
        protected System.Web.UI.WebControls.TextBox txtEmail;
        protected System.Web.UI.WebControls.Button btnSetup;
        
        protected override void OnInit(EventArgs e)
        {
            this.btnSetup.Click += new System.EventHandler(this.btnSetup_Click);
            this.Load += new System.EventHandler(this.vsSetup_Load);
            base.OnInit(e);
        }

        #region Database controls
        /// <summary>
        /// Returns false and shows a message in lblError at the first failing check. The admin name
        /// goes through CommonFunction.validate_key, and the password must equal the confirmation
        /// exactly, so two empty boxes count as matching.
        /// </summary>
        private bool validating()
        {
            if (!CommonFunction.validate_key(txtUserAdmin.Text))
            {
                lblError.Text = "User Admin is not valided! you have to enter the key from 0..9 a..z";
                lblError.Visible = true;
                return false;
            }
            if (txtPassword.Text != txtConfirm.Text)
            {
                lblError.Text = "Password is not math!";
                lblError.Visible = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Looks up USR_Users in sysobjects through OBJECT_ID; when no such table exists no row
        /// matches, and the method returns true for any non-null scalar.
        /// </summary>
        private bool UserTableExists()
        {
            string sql = "select name from dbo.sysobjects where id = object_id(N'[USR_Users]')";
            object ret = DataFactory.ExecuteScalar(sql);
            return ret != null;
        }

        /// <summary>
        /// Page-load variant: a query failure, such as an unreachable database, becomes a message
        /// in lblError and a false result, so the setup form stays visible.
        /// </summary>
        private bool CheckUserTableExist()
        {
            try
            {
                if (UserTableExists())
                    return true;
            }
            catch (Exception ex)
            {
                lblError.Text = ex.Message;
                lblError.Visible = true;
            }
            return false;
        }

        /// <summary>
        /// The password goes through Authenticate.HashPassword before Insert, and the new user is
        /// flagged as super admin.
        /// </summary>
        private void CreateAdminUser()
        {
            UserDB db = new UserDB();
            User user = new User();
            user.UserName = txtUserAdmin.Text;
            user.IsSuperAdmin = true;
            user.Email = txtEmail.Text;
            user.Fullname = txtFullName.Text;
            user.Password = Authenticate.HashPassword(txtPassword.Text);
            db.Insert(user);
        }

        /// <summary>
        /// Inserts the site row and a home desktop named Home with order index 1 for the name in
        /// lblSiteName. It then clears the cached homepage desktop name for PortalUtils.SiteName,
        /// so no name cached before setup is kept.
        /// </summary>
        private void CreateDesktopHome()
        {
            SiteInfo site = new SiteInfo();
            site.SiteName = lblSiteName.Text;
            site.Title = txtTitle.Text.Trim();
            site.Description = txtDescription.Text.Trim();

            SiteController siteCtrl = new SiteController();
            siteCtrl.Insert(site);

            DesktopInfo desktop = new DesktopInfo();
            desktop.Description = txtDescription.Text.Trim();
            desktop.Title = txtTitle.Text.Trim();
            desktop.DesktopName = "Home";
            desktop.SiteName = lblSiteName.Text;
            desktop.IsHome = true;
            desktop.OrderIndex = 1;
            DesktopController ctrl = new DesktopController();
            ctrl.Insert(desktop);

            PortalUtils.RemoveHomepageDesktopNameCache(PortalUtils.SiteName);
        }

        /// <summary>
        /// Registers DocumentHtml at three levels: module, then domain, then a view action whose
        /// control and settings paths point into /Desktops/DocumentHtml. The domain and the action
        /// are read back by keyword after insert to get their generated IDs, and the action's ID is
        /// returned for the welcome window.
        /// </summary>
        private int AddModuleDocumentHtml()
        {
            // Add modules
            ModuleInfo module = new ModuleInfo();
            module.ModuleID = "DocumentHtml";
            module.Name = "DocumentHtml";
            module.Description = "DocumentHtml";

            ModuleController modCtrl = new ModuleController();
            modCtrl.Insert(module);

            // Add domains
            DomainInfo domain = new DomainInfo();
            domain.Keyword = "DocumentHtml";
            domain.ModuleID = "DocumentHtml";
            domain.Name = "DocumentHtml";
            domain.Description = "DocumentHtml";

            DomainController domCtrl = new DomainController();
            domCtrl.Insert(domain);

            DomainInfo domainAdded = domCtrl.LoadByKeyword("DocumentHtml");
            ActionInfo action = new ActionInfo();
            action.DomainID = domainAdded.ID;
            action.IsView = true;
            action.Keyword = "DocumentHtml";
            action.SettingPath = "/Desktops/DocumentHtml/DocumentEdit.ascx";
            action.ControlPath = "/Desktops/DocumentHtml/DocumentHtml.ascx";

            ActionController actCtrl = new ActionController();
            actCtrl.Insert(action);

            ActionInfo actionAdded=actCtrl.LoadByKeyword("DocumentHtml");
            return actionAdded.ID;
        }

        /// <summary>
        /// Stores the file's full text as the DocumentHtml content of the given window, with a
        /// CacheTime value of 12 * 60 * 60 = 43200.
        /// </summary>
        private void InsertHtml(string file, int winid)
        {
            string content = CommonFunction.ReadFile(file);

            string sql = "insert into DocumentHtml (WindowID, Content, CacheTime) VALUES (@WindowID, @Content, @CacheTime)";
            DataParameter[] parameter = new DataParameter[3];
            parameter[0] = new DataParameter("@WindowID", winid);
            parameter[1] = new DataParameter("@Content", content);
            parameter[2] = new DataParameter("@CacheTime", 12 * 60 * 60);

            DataFactory.Execute(sql, parameter);
        }

        /// <summary>
        /// Places the welcome window on desktop ID 1 in panel CenterPanel. It appears on the new
        /// home desktop only if that desktop has ID 1 and its layout has an element with ID
        /// CenterPanel, since vsdesktop matches panel names to element IDs.
        /// </summary>
        private void AddWelcomeText()
        {
            int actionID = AddModuleDocumentHtml();
            // open a window welcome
            WindowInfo window = new WindowInfo();
            window.DesktopID = 1;
            window.ActionID = actionID;
            window.Title = "New Windows";
            window.PanelSide = "CenterPanel";
            WindowController winCtrl = new WindowController();
            winCtrl.Insert(window);
            // The new window's ID comes from GetLastestWindowID and links the welcome content row
            // to it.
            int winid = winCtrl.GetLastestWindowID();

            // add welcome html text
            string file = Server.MapPath(this.ResolveUrl("~/setup/welcome.htm"));
            InsertHtml(file, winid);
        }

        /// <summary>
        /// Flattens the bundled script into one batch: carriage returns, newlines and tabs become
        /// spaces, and every upper-case "GO" becomes a semicolon. The whole text then runs in a
        /// single Execute call, because GO is a client-side batch separator, not SQL.
        /// </summary>
        private void RunScript()
        {
            string script = Server.MapPath("~/setup/alvibex_setup11.sql");
            string strSql = CommonFunction.ReadFile(script);
            strSql = strSql.Replace("\r", " ");
            strSql = strSql.Replace("\n", " ");
            strSql = strSql.Replace("\t", " ");
            strSql = strSql.Replace("GO", ";");

            DataFactory.Execute(strSql);
        }
        #endregion

        private void btnSetup_Click(object sender, EventArgs e)
        {
            try
            {
                // The table check runs again on click, so a form posted after setup has finished
                // redirects home instead of installing a second time.
                if (UserTableExists())
                {
                    Response.Redirect(UrlProvider.HomeUrl);
                    return;
                }

                // Validation runs before any database change, so a rejected form writes nothing.
                if (!validating()) return;

                // install database default script
                RunScript();

                // Add admin user to dababase
                CreateAdminUser();

                // Add home desktop to database
                CreateDesktopHome();

                // add the content of welcome asset
                AddWelcomeText();

                // Redirect to main page
                Response.Redirect(UrlProvider.HomeUrl);
            }
            catch (Exception ex)
            {
                // The exception message is shown on the form, and the page stays on setup.
                lblError.Text = ex.Message;
                lblError.Visible = true;
            }
        }

        private void vsSetup_Load(object sender, EventArgs e)
        {
            try
            {
                if (!Page.IsPostBack)
                {
                    // Label text persists in view state, so CreateDesktopHome reads this same site
                    // name on the click postback.
                    lblSiteName.Text = PortalUtils.SiteName;

                    // Uses the catching variant, so a database error is shown on the form instead
                    // of being thrown.
                    bool exist = CheckUserTableExist();
                    if (exist)
                        Response.Redirect(UrlProvider.HomeUrl);
                }
            }
            catch (Exception ex)
            {
                lblError.Text = ex.Message;
                lblError.Visible = true;
            }
        }
    }
}
