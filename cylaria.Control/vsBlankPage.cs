/*
 * Page with an empty Load handler; its output is whatever its markup renders.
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
    public class vsBlankPage : System.Web.UI.Page
    {
        protected override void OnInit(EventArgs e)
        {
            this.Load += new EventHandler(vsBlankPage_Load);
            base.OnInit(e);
        }

        private void vsBlankPage_Load(object sender, EventArgs e)
        {
        }
    }
}
