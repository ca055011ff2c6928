/*
 * Wraps one portlet in a skinned frame. The desktop loads this control, sets its window properties
 * and title, and adds it to the page. On Load it loads the Window control named by ControlPath,
 * copies the same properties and the title onto it, adds the admin menu for administrators, and
 * places it in the Body cell. It then searches its own control tree for a vsMaxMin control and
 * wires that control's show and hide links to Body's client ID. Every property and the title must
 * be set before Load runs, because Frame_Load reads them only once to build the child.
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
    public class Frame : System.Web.UI.UserControl
    {
        /// <summary>
        /// Cell that receives the loaded Window; its ClientID is also the element that the max/min
        /// links show and hide.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlTableCell Body;
        protected System.Web.UI.WebControls.Label lblTitle;
        
        protected override void OnInit(EventArgs e)
        {
            // Frame_Load runs when the control reaches Load. For a frame added during its parent's
            // Load, that happens at Controls.Add, after the caller has set the properties.
            this.Load += new System.EventHandler(this.Frame_Load);
            base.OnInit(e);
        }

        private void Frame_Load(object sender, EventArgs e)
        {
            try
            {
                // With an empty path the frame gets no body content, but the max/min links are
                // still wired below.
                if (_ControlPath != "")
                {
                    Window win = (Window)this.LoadControl(_ControlPath);
                    win.ActionID = ActionID;
                    win.WindowID = WindowID;
                    win.Panel = Panel;
                    win.ControlPath = ControlPath;
                    win.DesktopID = DesktopID;
                    win.Domain = Domain;
                    win.Action = Action;
                    // The window's title comes from the label, so SetTitle must run before Load
                    // for the window to receive it.
                    win.Title = lblTitle.Text;

                    Authenticate au = new Authenticate();
                    // Administrators get the window's admin menu before it is added to the page.
                    if (Authenticate.IsAdmin)
                        win.ShowAdminMenu();

                    Body.Controls.Add(win);
                }

                ProcessMaxMin();
            }
            catch (Exception ex)
            {
                // Any failure while loading or casting the child is written into the response as
                // the bare message, and the frame renders without a body.
                Response.Write(ex.Message);
            }
        }

        /// <summary>
        /// Depth-first search for the first control whose lower-cased type name contains "vsmaxmin"
        /// after its first character. Each child is tested before its own descendants, and the
        /// first hit ends the search; null means none was found. The match is then cast to
        /// vsMaxMin, so a control that matches by name but does not derive from it throws.
        /// </summary>
        private vsMaxMin FindMaxMin(System.Web.UI.Control control)
        {
            vsMaxMin vsCtrl = null;
            for (int i = 0; i < control.Controls.Count; i++)
            {
                System.Web.UI.Control ctrl = control.Controls[i];
                if (ctrl.GetType().ToString().ToLower().IndexOf("vsmaxmin") > 0)
                    vsCtrl = (vsMaxMin)ctrl;

                if (vsCtrl != null) return vsCtrl;
                vsCtrl = FindMaxMin(ctrl);
                if (vsCtrl != null) return vsCtrl;
            }
            return vsCtrl;
        }

        private void ProcessMaxMin()
        {
            vsMaxMin vsCtrl = FindMaxMin(this);
            if (vsCtrl != null)
                vsCtrl.ShowMaxMin(Body.ClientID);
        }

        /// <summary>
        /// Sets the header label; Frame_Load later copies this text to the child window, so call
        /// this before Load.
        /// </summary>
        public void SetTitle(string title)
        {
            lblTitle.Text = title;
        }

        #region public properties
        /// <summary>
        /// Zero means unset. The getter then reads the ID query string value; Convert.ToInt32 gives
        /// 0 when that key is absent, so every read retries the lookup until it finds a nonzero
        /// value. Non-numeric text throws.
        /// </summary>
        private int _windowID = 0;
        public int WindowID
        {
            get
            {
                if (_windowID == 0)
                    _windowID = Convert.ToInt32(Request.QueryString["ID"]);
                return _windowID;
            }
            set
            {
                _windowID = value;
            }
        }
        private string _DesktopID = "";
        public string DesktopID
        {
            get
            {
                return _DesktopID;
            }
            set
            {
                _DesktopID = value;
            }
        }
        private string _Panel = "";
        public string Panel
        {
            get
            {
                return _Panel;
            }
            set
            {
                _Panel = value;
            }
        }
        private int _ActionID = 0;
        public int ActionID
        {
            get
            {
                return _ActionID;
            }
            set
            {
                _ActionID = value;
            }
        }
        /// <summary>
        /// An empty ControlPath makes Frame_Load skip loading a window.
        /// </summary>
        private string _ControlPath = "";
        public string ControlPath
        {
            get
            {
                return _ControlPath;
            }
            set
            {
                _ControlPath = value;
            }
        }
        private string _Domain = "";
        public string Domain
        {
            get
            {
                return _Domain;
            }
            set
            {
                _Domain = value;
            }
        }
        private string _Action = "";
        public string Action
        {
            get
            {
                return _Action;
            }
            set
            {
                _Action = value;
            }
        }
        #endregion

    }
}
