/*
 * Hosts the module admin screens: after an admin check it loads the user control named
 * module_<action>.ascx into the placeholder. The action comes from the request and defaults to
 * list, so a bare request shows module_list.ascx.
 */
using System;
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
    public class module : System.Web.UI.UserControl
    {
        protected PlaceHolder placePorlet;

        protected override void OnInit(EventArgs e)
        {
            this.Load += new EventHandler(module_Load);
            base.OnInit(e);
        }

        private void module_Load(object sender, EventArgs e)
        {
            try
            {
                Authenticate auth = new Authenticate();
                if (!Authenticate.IsAdmin)
                {
                    Response.Write("You have not enough right to acces this action");
                    return;
                }


                string portletRoot = "module";
                string action = "list";
                // Request[...] searches the query string, form, cookies and server variables in
                // turn, so the action can come from any of them.
                if (Request["action"] != null)
                    action = Request["action"];
                // Rejecting slashes, backslashes and colons keeps the loaded path a plain file
                // name relative to this control, e.g. action=edit maps to module_edit.ascx.
                if (action.IndexOfAny(new char[] { '/', '\\', ':' }) >= 0)
                {
                    Response.Write("Invalid action");
                    return;
                }

                // An unknown action makes LoadControl throw, and the catch below writes the
                // message.
                UserControl uc = (UserControl)LoadControl(portletRoot + "_" + action + ".ascx");
                placePorlet.Controls.Add(uc);
            }
            catch (Exception ex)
            {

                Response.Write(ex.Message);
            }

        }


    }
}
