/*
 * Confirms and deletes one uploaded image. ImageFileDel_Load copies the id query value, the image
 * URL built by the gallery grid, into lblFile on every request. btnDelete_Click then maps that
 * value to disk, deletes the file if it lies below the upload root and exists, and returns to the
 * gallery.
 */
namespace cylaria.ImageGalery
{
	using System;
	using System.IO;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using cylaria.Core;
		
	public class ImageFileDel : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label lblFile;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.Button btnBack;
		
		protected override void OnInit(EventArgs e)
		{
			this.Load += new System.EventHandler(this.ImageFileDel_Load);
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			base.OnInit(e);
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			try
			{
				String fullpath= Server.MapPath(lblFile.Text);
							
				if (IsInUploadFolder(fullpath) && File.Exists(fullpath))
					File.Delete(fullpath);

				// Reuses the back handler, so the user lands on the gallery's top page rather than
				// the image's folder.
				btnBack_Click(null,new EventArgs());
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}

		/// <summary>
		/// True only for a path strictly below ~/upload/ after '..' segments are resolved; the root
		/// itself is rejected.
		/// </summary>
		private bool IsInUploadFolder(String fullpath)
		{
			String root = Path.GetFullPath(Server.MapPath("~/upload/")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			String target = Path.GetFullPath(fullpath);
			return target.StartsWith(root, StringComparison.OrdinalIgnoreCase) && target.Length > root.Length;
		}

		private void btnBack_Click(object sender, System.EventArgs e)
		{
			String path="";
			path=ResolveUrl("~/portal/galery/ImageGalery.aspx");
			Response.Redirect(path);	
		}
		
		private void ImageFileDel_Load(object sender, System.EventArgs e)
		{
			lblFile.Text=Request.QueryString["id"];
		}		
	}
}
