/*
 * Builds the HTML and JavaScript for a text box toolbar of smiley and formatting buttons. The js_
 * methods return a script block that defines insertsmilie or inserteditor for one element ID.
 * list_images_smilies and list_images_editor return anchors that call those functions, so a page
 * needs both the script and the anchors for a click to insert text. The button lists are
 * DataParameter arrays used as pairs: ParameterName holds the inserted code and Value holds the
 * image URL under UrlProvider.RootFolder.
 */
using System.Data.OracleClient;

namespace cylaria.Core
{
	public class mySmilie
	{

        public mySmilie()
		{
		}

        /// <summary>
        /// The generated insertsmilie writes the code at the caret when the browser offers
        /// createTextRange and the element has a caretPos, and adds a trailing space when the
        /// replaced caret text ended in one. Otherwise it appends the code to the element's value.
        /// Either way, the element then gets focus. The ID is spliced into the script as given.
        /// </summary>
        public string js_insert_smilie(string content_control_clienID)
        {
            string js_function = "\r\n<script language='javascript'>\r\n  function insertsmilie(smilieface) {\r\n var content = document.getElementById('" + content_control_clienID + "');\r\n if (content.createTextRange && content.caretPos) {\r\n var caretPos = content.caretPos;\r\n caretPos.text = caretPos.text.charAt(caretPos.text.length - 1) == ' ' ? smilieface + ' ' : smilieface;\r\n } else {\r\n content.value+=smilieface;\r\n }\r\n content.focus();\r\n }\r\n </script>\r\n";
            return js_function;
        }
        /// <summary>
        /// The generated inserteditor builds a closing tag by putting a slash after the first '[',
        /// so "[b]" inserts "[b][/b]". It then places the pair by the same caret rules as
        /// insertsmilie.
        /// </summary>
        public string js_insert_editor(string content_control_clienID)
        {
            string js_function = "\r\n<script language='javascript'>\r\n  function inserteditor(editor) {\r\n var editor_close=editor.replace('[', '[/'); var editors = editor + editor_close; var content = document.getElementById('" + content_control_clienID + "');\r\n if (content.createTextRange && content.caretPos) {\r\n var caretPos = content.caretPos;\r\n caretPos.text = caretPos.text.charAt(caretPos.text.length - 1) == ' ' ? editors + ' ' : editors;\r\n } else {\r\n content.value+=editors;\r\n }\r\n content.focus();\r\n }\r\n </script>\r\n";
            return js_function;
        }

        /// <summary>
        /// Emits one image link whose click calls insertsmilie with the code, which sits inside
        /// single quotes in the href.
        /// </summary>
        private string one_smilie(string url,string code)
        {
            string result = "<a href=\"javascript:insertsmilie('" + code + "')\" alt='smilie(" + code + ")'><img src='" + url + "' border=0></a>";
            return result;
        }

        /// <summary>
        /// Works like one_smilie but calls inserteditor.
        /// </summary>
        private string one_editor(string url, string code)
        {
            string result = "<a href=\"javascript:inserteditor('" + code + "')\" alt='editor(" + code + ")'><img src='" + url + "' border=0></a>";
            return result;
        }


        /// <summary>
        /// Entries 30 to 34 are lower-case variants that reuse the images of earlier entries; for
        /// example, "[:d]" shares smiles_big.gif with "[:D]".
        /// </summary>
        public DataParameter[] smilie_list()
        {
            string path=UrlProvider.RootFolder;
            DataParameter[] smilie = {new DataParameter("[:)]", path + "/images/smiles/smiles.gif"),
										 new DataParameter("[:D]", path + "/images/smiles/smiles_big.gif"),
										 new DataParameter("[;)]", path + "/images/smiles/smiles_wink.gif"),
										 new DataParameter("[:I]", path + "/images/smiles/smiles_blush.gif"),
										 new DataParameter("[:0]", path + "/images/smiles/smiles_shock.gif"),
										 new DataParameter("[:(!]", path + "/images/smiles/smiles_angry.gif"),
										 new DataParameter("[:(]", path + "/images/smiles/smiles_sad.gif"),
										 new DataParameter("[8)]", path + "/images/smiles/smiles_shy.gif"),
										 new DataParameter("[:P]", path + "/images/smiles/smiles_tongue.gif"),
										 new DataParameter("[:X]", path + "/images/smiles/smiles_kisses.gif"),
										 new DataParameter("[:))]", path + "/images/smiles/verybig.gif"),
										 new DataParameter("[:((]", path + "/images/smiles/Cry.gif"),
										 new DataParameter("[@};-]", path + "/images/smiles/Rose.gif"),
										 new DataParameter("[3-)]", path + "/images/smiles/Monkey.gif"),
										 new DataParameter("[80)]", path + "/images/smiles/Pig.gif"),
										 new DataParameter("[15]", path + "/images/smiles/15.gif"),
										 new DataParameter("[12]", path + "/images/smiles/12.gif"),
										 new DataParameter("[4]", path + "/images/smiles/4.gif"),
										 new DataParameter("[18]", path + "/images/smiles/18.gif"),
										 new DataParameter("[5]", path + "/images/smiles/5.gif"),
										 new DataParameter("[6]", path + "/images/smiles/6.gif"),
										 new DataParameter("[7]", path + "/images/smiles/7.gif"),
										 new DataParameter("[8]", path + "/images/smiles/8.gif"),
										 new DataParameter("[13]", path + "/images/smiles/13.gif"),
										 new DataParameter("[14]", path + "/images/smiles/14.gif"),
										 new DataParameter("[1]", path + "/images/smiles/1.gif"),
										 new DataParameter("[16]", path + "/images/smiles/16.gif"),
										 new DataParameter("[11]", path + "/images/smiles/11.gif"),
										 new DataParameter("[17]", path + "/images/smiles/17.gif"),
										 new DataParameter("[9]", path + "/images/smiles/9.gif"),
										 new DataParameter("[:d]", path + "/images/smiles/smiles_big.gif"),
										 new DataParameter("[:i]", path + "/images/smiles/smiles_blush.gif"),
										 new DataParameter("[:o]", path + "/images/smiles/smiles_shock.gif"),
										 new DataParameter("[:p]", path + "/images/smiles/smiles_tongue.gif"),
										 new DataParameter("[:x]", path + "/images/smiles/smiles_kisses.gif")
            };
            return smilie;
        }

        /// <summary>
        /// Thirteen tag buttons, each a bracketed code that inserteditor pairs with its closing
        /// form.
        /// </summary>
        public DataParameter[] editor_function_list()
        {
            string path = UrlProvider.RootFolder;
            DataParameter[] editor = {new DataParameter("[b]",path+"/images/editor/bold.gif"),
                                      new DataParameter("[i]", path + "/images/editor/italic.gif"),
                                      new DataParameter("[u]", path + "/images/editor/underline.gif"),
                                      new DataParameter("[link]", path + "/images/editor/link.gif"),
                                      new DataParameter("[img]", path + "/images/editor/image.gif"),
                                      new DataParameter("[audio]", path + "/images/editor/audio.gif"),
                                      new DataParameter("[left]", path + "/images/editor/left.gif"),
                                      new DataParameter("[center]", path + "/images/editor/center.gif"),
                                      new DataParameter("[right]", path + "/images/editor/right.gif"),
                                      new DataParameter("[red]", path + "/images/editor/red.gif"),
                                      new DataParameter("[green]", path + "/images/editor/green.gif"),
                                      new DataParameter("[blue]", path + "/images/editor/blue.gif"),
                                      new DataParameter("[code]", path + "/images/editor/code.gif")
            };
            return editor;
        }

        /// <summary>
        /// Renders every editor entry in list order with no separators.
        /// </summary>
        public string list_images_editor()
        {
            string result = "";
            DataParameter[] imgs = editor_function_list();
            for (int i = 0; i < imgs.Length; i++)
                result += one_editor(imgs[i].Value.ToString(), imgs[i].ParameterName);
            return result;
        }

        public string list_images_smilies()
        {
            string result = "";
            DataParameter[] imgs = smilie_list();
            // Shows indices 0 to 17 (eighteen buttons), then a line break, then 18 to 29 (twelve
            // buttons), so the five lower-case variants never get a button. These fixed bounds
            // need smilie_list to keep at least thirty entries.
            for (int i = 0; i <= 17; i++)
                result += one_smilie(imgs[i].Value.ToString(), imgs[i].ParameterName);
            result += "<br>";
            for (int i = 18; i <= 29; i++)
                result += one_smilie(imgs[i].Value.ToString(), imgs[i].ParameterName); ;
            return result;
        }
	}
}
