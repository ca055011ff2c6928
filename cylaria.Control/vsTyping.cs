/*
 * On every Load, registers a script block on the page that calls setTypingMode(1).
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
    public class vsTyping : System.Web.UI.UserControl
    {
        protected override void OnInit(EventArgs e)
        {
            this.Load += new System.EventHandler(this.vsTyping_Load);
            base.OnInit(e);
        }

        private void vsTyping_Load(object sender, System.EventArgs e)
        {
            // The block is keyed by type string and key TypeMode, so several copies of this
            // control on one page emit it only once.
            Page.ClientScript.RegisterClientScriptBlock(typeof(string), "TypeMode", "<script>setTypingMode(1);</script>");
        }
    }
}
