/*
 * User control whose Load handler does nothing, so it renders only whatever its markup holds.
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
    public class vsBlankControl : System.Web.UI.UserControl
    {
        protected override void OnInit(EventArgs e)
        {
            this.Load += new System.EventHandler(this.vsBlankControl_Load);
            base.OnInit(e);
        }

        private void vsBlankControl_Load(object sender, EventArgs e)
        {
        }

    }
}
