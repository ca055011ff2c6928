// Stand-in for the third-party FreeTextBoxControls.FreeTextBox rich-text editor, which no registry here serves:
// a plain multi-line text box that keeps its Text across postbacks.
using System.Web.UI.WebControls;

namespace FreeTextBoxControls
{
    public class FreeTextBox : TextBox
    {
        public FreeTextBox()
        {
            TextMode = TextBoxMode.MultiLine;
        }
    }
}
