/*
 * Hosts the gallery page. With no action query value it shows tbl; otherwise it hides tbl and
 * loads the named user control into the placeholder ph.
 */
namespace cylaria.ImageGalery
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using cylaria.Core;
	
	public class ImageGalery : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlTable tbl;
		
		protected System.Web.UI.WebControls.PlaceHolder ph;
		
		protected override void OnInit(EventArgs e)
		{
			this.Load += new System.EventHandler(this.ImageGalery_Load);
			base.OnInit(e);
		}
		
		private void ImageGalery_Load(object sender, System.EventArgs e)
		{
			try
			{
				// load control according to query string
				if (Request.QueryString["action"] != null)
				{
					tbl.Visible=false;
					String control_name = Request.QueryString["action"];
					// The action value becomes a file name, so ImageFolDel loads ImageFolDel.ascx;
					// slashes are refused so the name cannot reach another folder.
					if (control_name.IndexOfAny(new char[] {'/', '\\'}) >= 0)
					{
						Response.Write("Invalid action");
						return;
					}
					// A missing control file throws, and the catch writes its message.
					UserControl ctrl = (UserControl) LoadControl(control_name + ".ascx");
					ph.Controls.Add(ctrl);
				}
				else
				{
					tbl.Visible=true;
				}
			}
			catch(Exception ex)
			{
				Response.Write(ex.Message);
			}
		}		
	}
}
