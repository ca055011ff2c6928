/*
 * Form control that replaces its rendered action attribute with the current request's raw URL,
 * HTML-attribute-encoded, so the form posts back to the URL the browser asked for.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using cylaria.Core;

namespace cylaria.Core
{
    public class vsHtmlForm : System.Web.UI.HtmlControls.HtmlForm
    {
        protected override void RenderAttributes(HtmlTextWriter writer)
        {
            System.IO.StringWriter stringWriter = new System.IO.StringWriter();
            HtmlTextWriter htmlWriter = new HtmlTextWriter(stringWriter);
            // The base attributes are rendered into a string buffer first, so the action can be
            // edited before anything reaches the real writer.
            base.RenderAttributes(htmlWriter);

            string formAttributes = stringWriter.ToString();

            // Translate the form action from the application root-relative
            // action set by base.RenderAttributes to the context relative
            // path equivalent.
            int actionAttributeStart = formAttributes.IndexOf("action=\"");

            if (actionAttributeStart >= 0)
            {
                // Adding 8 skips the eight characters of action=" to find the closing quote, and
                // adding 1 includes that quote in the span that is removed.
                int actionAttributeEnd = formAttributes.IndexOf("\"", actionAttributeStart + 8) + 1;

                formAttributes = formAttributes.Remove(actionAttributeStart, actionAttributeEnd - actionAttributeStart);
                formAttributes = formAttributes.Insert(actionAttributeStart, "action=\"" + HttpUtility.HtmlAttributeEncode(Context.Request.RawUrl) + "\"");
            }

            writer.Write(formAttributes);
        }
    }

}
