/*
 * Lists the subfolders of the current upload folder as a grid of links and creates new subfolders.
 * On first load, the cpath query value is checked with IsInUploadFolder, and GenXML turns the
 * folder names into rows of four led by a '..' parent entry, which an XSL stylesheet renders. Each
 * entry carries a browse link and a link that opens ImageFolDel with the folder path. btnAdd_Click
 * creates a named subfolder under cpath and reloads the page.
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
	using System.Xml;
	
	
	public class ImageFol : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.TextBox txtFolderName;
		
		protected System.Web.UI.WebControls.Button btnAdd;
		
		protected System.Web.UI.WebControls.Xml xmlTransformer;
		
		protected override void OnInit(EventArgs e)
		{
			this.Load += new System.EventHandler(this.ImageFol_Load);
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			base.OnInit(e);
		}
		
		private XmlElement CreateFolder(String foldername,String cpath, XmlDocument doc)
		{
			// Paths are slash-separated and relative to the upload root, so folder b inside /a
			// links to cpath=/a/b, URL-encoded.
			String folderlink="ImageGalery.aspx?cpath="+Server.UrlEncode(cpath+"/"+foldername);
			if (foldername=="..")				
			{
				// For the '..' entry the caller passes the parent path as cpath, so the link opens
				// that parent directly.
				folderlink="ImageGalery.aspx?cpath="+Server.UrlEncode(cpath);
			}
			String delfolderlink="ImageGalery.aspx?action=ImageFolDel&id="+Server.UrlEncode(cpath+"/"+foldername);
			
			XmlElement node;
			node = doc.CreateElement("folder");
			CommonFunction.AddNode(doc, node,"name",foldername);
			CommonFunction.AddNode(doc, node,"link",folderlink);
			CommonFunction.AddNode(doc, node,"del_url",delfolderlink);
			return node;
		}
		
		/// <summary>
		/// Drops the last segment and rebuilds the path from '/': /a/b gives /a, a gives an empty
		/// string, and empty segments vanish, so a//b gives /a.
		/// </summary>
		private String GetParentPath(string path)
		{
			string[] split;		
			split = path.Split('/');
			path="";
			for(int i=0; i <split.Length-1; i++)
				if (split[i].Length>0)
					path=path+"/"+split[i];
			return path;			
		}
		
		private XmlDocument GenXML(String[] folders, bool isadmin, string cpath)
		{

			// Create XML document
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<folders></folders>");
			// Create root elements		
			XmlElement root;
			
			root= doc.DocumentElement;
		
			// Create rows and items
			XmlElement nodeRow;
			// add new <row> node
			nodeRow = doc.CreateElement("row");
			
			// The '..' entry is added even at the root, where the parent of an empty cpath is
			// empty and the link stays on the root.
			XmlElement node=CreateFolder("..",GetParentPath(cpath),doc);
			nodeRow.AppendChild(node);
 			for (int i=0; i < folders.Length; i++ )
			{
				node =CreateFolder(folders[i], cpath,doc);
				// '..' takes the first slot, so folder i is item i+2 in the count. The first row
				// closes after '..' and three folders (i=2), and each later row after four
				// folders.
				nodeRow.AppendChild (node);
				// see if we should close this row and open up another
				if (((i+2) % 4) == 0)
				{
					// close row
					root.AppendChild (nodeRow);
					// open new row
					nodeRow = doc.CreateElement("row");
				}	
			}
			
			
			// As in the image grid, the last row is appended even when it is empty.
			root.AppendChild (nodeRow);
			
			return doc;
		}
		
		protected void Page_Load(System.Object sender, System.EventArgs e)
		{try
			{
				if (!this.Page.IsPostBack)
				{					
					// List folders
					String cpath="";
					if (Request.QueryString["cpath"]!=null)				
						cpath=Request.QueryString["cpath"];
					String targetfolders=Server.MapPath("~/upload/"+cpath);
					// The root fails IsInUploadFolder, so only a non-empty cpath is checked.
					if (cpath.Length>0 && !IsInUploadFolder(targetfolders))
					{
						Response.Write("Folder not found");
						return;
					}
					// Only immediate subfolders are listed; each full path goes through
					// ImageLib.GetFileName with a backslash separator before being used as a link
					// name.
					String[] folders=Directory.GetDirectories(targetfolders);
					for(int i=0;i<folders.Length;i++)
					{
						folders[i]=ImageLib.GetFileName(folders[i],'\\');
					}
					XmlDocument doc=GenXML(folders,false,cpath);
					String slXsl=UrlProvider.RootFolder+  "/portal/galery/imagefolders.xsl";
					CommonFunction.XMLTransform(xmlTransformer,slXsl,doc);
				}
				
			}
			catch(Exception ex)
			{
				Response.Write(ex.Message);
			}	
		}

		private bool IsInUploadFolder(String fullpath)
		{
			String root = Path.GetFullPath(Server.MapPath("~/upload/")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			String target = Path.GetFullPath(fullpath);
			return target.StartsWith(root, StringComparison.OrdinalIgnoreCase) && target.Length > root.Length;
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Create new folder
				txtFolderName.Text=txtFolderName.Text.Trim();
				String cpath="";
				if (Request.QueryString["cpath"]!=null)				
					cpath=Request.QueryString["cpath"];
				String targetpath=Server.MapPath("~/upload/" + cpath+ "/"+ txtFolderName.Text);
				// An empty name maps to cpath itself. At the root that is the root and is rejected
				// here; elsewhere the folder already exists and the next check catches it. Names
				// that climb out with '..' are rejected as well.
				if (!IsInUploadFolder(targetpath))
				{
					Response.Write("Invalid folder name");
					return;
				}
				if (Directory.Exists(targetpath))
				{					
					Response.Write("Folder is exist, you have to choose orther name");
					return;
				}				
		
				Directory.CreateDirectory(targetpath);
				// Reloading the page shows the new folder in the listing.
				Response.Redirect(Request.RawUrl);
				
			}
			catch(Exception ex)
			{
				Response.Write(ex.Message);
			}					
		}
		
		private void ImageFol_Load(object sender, System.EventArgs e)
		{
			try
			{
				if (!this.Page.IsPostBack)
				{					
					// List folders
					String cpath="";
					if (Request.QueryString["cpath"]!=null)				
						cpath=Request.QueryString["cpath"];
					String targetfolders=Server.MapPath("~/upload/"+cpath);
					if (cpath.Length>0 && !IsInUploadFolder(targetfolders))
					{
						Response.Write("Folder not found");
						return;
					}
					String[] folders=Directory.GetDirectories(targetfolders);
					for(int i=0;i<folders.Length;i++)
					{
						folders[i]=ImageLib.GetFileName(folders[i],'\\');
					}
					XmlDocument doc=GenXML(folders,false,cpath);
					String slXsl=UrlProvider.RootFolder+  "/portal/galery/imagefolders.xsl";
					CommonFunction.XMLTransform(xmlTransformer,slXsl,doc);
				}
				
			}
			catch(Exception ex)
			{
				Response.Write(ex.Message);
			}
		}
	}
}
