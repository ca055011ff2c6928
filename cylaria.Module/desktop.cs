/*
 * Loads one admin screen into this control's placeholder, choosing it from the query string. On
 * each Load it first checks the static admin flag, then builds an .ascx name from the domain and
 * action values, rejects any name that carries a folder part, and adds the loaded control to
 * placePorlet. Every refusal or exception is written straight into the response, and nothing is
 * loaded.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using cylaria.Authentication;

namespace cylaria.Module
{
    /// <summary>
    /// Summary description for desktop.
    /// </summary>
    public class desktop : System.Web.UI.UserControl
    {   
        protected PlaceHolder placePorlet;

        protected override void OnInit(EventArgs e)
        {
            // The handler is attached before base.OnInit so that it is in place before the Load
            // event fires.
            this.Load += new System.EventHandler(this.desktop_Load);
            base.OnInit(e);
        }

       

        private void desktop_Load(object sender, System.EventArgs e)
        {
            try
            {
                cylaria.Authentication.Authenticate au = new cylaria.Authentication.Authenticate();
                // A non-admin gets only a text message and the method returns, so no screen
                // control is ever loaded for them.
                if (cylaria.Authentication.Authenticate.IsAdmin == false)
                {
                    Response.Write("You have not enough right to acces this action");
                    return;
                }
                string domain = Request.QueryString["domain"];
                // When no action is given, the list screen is used.
                string action = "list";
                if (Request["action"] != null)
                    action = Request["action"];                
                // For example, domain "desktop" and action "edit" give "desktop_edit.ascx"; a
                // missing domain concatenates as empty, giving "_list.ascx".
                string controlName = domain + "_" + action + ".ascx";
                // GetFileName drops any directory part, so a name such as "a/b_list.ascx" becomes
                // "b_list.ascx", fails the comparison and is refused.
                if (controlName != System.IO.Path.GetFileName(controlName))
                {
                    Response.Write("The requested screen does not exist");
                    return;
                }
                    UserControl us = (UserControl)this.LoadControl(controlName);
                    placePorlet.Controls.Add(us);                
                
            }

            catch (Exception ex)
            {
                // A control that fails to load, for example a missing file, ends up here, and its
                // message is written to the page.
                Response.Write(ex.Message);
            }
        }
   

    }

      
    
}
