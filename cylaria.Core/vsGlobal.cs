/*
 * Application class that runs vsRewrite's URL rewrite on the current application instance at the
 * start of each request. It writes any exception's message to the response instead of letting the
 * exception propagate.
 */
using System;
using System.Web;
using cylaria;
using cylaria.Core;

namespace cylaria.Core
{
    public class vsGlobal : System.Web.HttpApplication
    {

        public override void Init()
        {
            base.BeginRequest += new EventHandler(vsGlobal_BeginRequest);
            base.AuthenticateRequest += new EventHandler(vsGlobal_AuthenticateRequest);

            base.Init();
        }
        private void vsGlobal_AuthenticateRequest(Object sender, EventArgs e)
        {
        }

        private void vsGlobal_BeginRequest(Object sender, EventArgs e)
        {

            try
            {
                vsRewrite rw = new vsRewrite();
                rw.rewirteURL(HttpContext.Current.ApplicationInstance);
            }
            catch (Exception ex)
            {
                // The request carries on after the message is written.
                Response.Write(ex.Message);
            }
        }

    }
}
