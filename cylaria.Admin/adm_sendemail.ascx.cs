/*
 * Sends a one-off email to the address in the To box. The content text is converted with
 * CommonFunction.ToHtmlContent and passed with the subject to CommonFunction.SendMail. Any
 * exception message is written into the response.
 */
using System;
using cylaria.Core;
using cylaria.Authentication;

namespace cylaria.Admin
{
	public class adm_sendemail : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.TextBox txtTo;
		protected System.Web.UI.WebControls.TextBox txtSubject;
		protected System.Web.UI.WebControls.TextBox txtContent;
		protected System.Web.UI.WebControls.Button btnSend;

		protected override void OnInit(EventArgs e) {
			btnSend.Click += new EventHandler(this.btnSend_Click);            
            this.Load += new EventHandler(adm_sendemail_Load);
			base.OnInit(e);
		}

        private void btnSend_Click(object sender, EventArgs e)
        {
            try
            {
                string template = Server.MapPath(ResolveUrl("~/portal/users/email_confirm_registration.htm"));
                string content  = CommonFunction.ToHtmlContent(txtContent.Text);
                // Recipient and subject go to SendMail exactly as typed, with no check in this
                // handler.
                CommonFunction.SendMail(txtTo.Text,txtSubject.Text,content);
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }

        private void adm_sendemail_Load(object sender, EventArgs e)
        {

        }
	}
}
