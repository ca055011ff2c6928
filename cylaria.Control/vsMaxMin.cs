/*
 * Holds a show link and a hide link for a collapsible body; ShowMaxMin points both at client-side
 * _showGroup and _hideGroup calls.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace cylaria.Control
{
    public class vsMaxMin : System.Web.UI.UserControl 
    {
        protected System.Web.UI.HtmlControls.HtmlAnchor Body_s;
        protected System.Web.UI.HtmlControls.HtmlAnchor Body_h;

        protected override void OnInit(EventArgs e)
        {
            this.Load += new System.EventHandler(this.vsMaxMin_Load);
            base.OnInit(e);
        }

        private void vsMaxMin_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Called by Frame with its Body cell's client ID. Both links pass that ID plus the two
        /// links' own client IDs. For example, a body ID "ctl01_Body" gives the hide link the href
        /// javascript:_hideGroup('ctl01_Body', show-link ID, hide-link ID).
        /// </summary>
        public void ShowMaxMin(string bodyClientID)
        {
            Body_h.HRef = "javascript:_hideGroup('" + bodyClientID + "', '" + Body_s.ClientID + "', '" + Body_h.ClientID + "');";
            Body_s.HRef = "javascript:_showGroup('" + bodyClientID + "', '" + Body_s.ClientID + "', '" + Body_h.ClientID + "');";
        }
    }
}
