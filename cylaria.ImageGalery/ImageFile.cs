/*
 * Shows the images of one upload folder as a paged grid and saves new uploads into it. On first
 * load, ImageFile_Load takes the folder from the cpath query value and checks it with
 * IsInUploadFolder. It then sorts the files newest first, sets up paging through ShowPaging and
 * has GenXML build the XML that an XSL stylesheet renders. btnUpload_Click stores a posted file in
 * the same folder and reloads the page.
 */
namespace cylaria.ImageGalery
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.Xml; 
	using System.IO;
	using cylaria.Core;
	
	public class ImageFile : System.Web.UI.UserControl
	{
		public const string ROOT_FOLDER="~/upload/";
		/// <summary>
		/// Images per page. Because it is a multiple of four, every page starts a fresh row in
		/// GenXML.
		/// </summary>
		private const int page_size=20;

		protected System.Web.UI.WebControls.FileUpload uploadFile;
		protected System.Web.UI.WebControls.Button btnUpload;
		protected System.Web.UI.WebControls.Xml xmlTransformer;
		protected cylaria.Paging.vsPaging paging;
		
		protected override void OnInit(EventArgs e)
		{
			this.Load += new System.EventHandler(this.ImageFile_Load);
			this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
			base.OnInit(e);
		}
		
		private void btnUpload_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (uploadFile.PostedFile!=null)
				{
					String cpath="";
					if (Request.QueryString["cpath"]!=null)				
						cpath=Request.QueryString["cpath"];

					string extension = ImageLib.GetExtension(uploadFile.PostedFile.FileName);
					
					// Only the client's extension is kept; the name is a new GUID, and IsImage
					// judges the upload by that extension alone.
					String guid = CommonFunction.GetGuid() + "."+extension;				
					
					if (ImageLib.IsImage(guid))
					{
						string fname = Server.MapPath(ROOT_FOLDER + cpath + "/" + guid);
						// cpath comes from the query string, so the mapped path is checked; a
						// target outside the upload tree is not saved, and the page still reloads.
						if (IsInUploadFolder(fname))
							uploadFile.SaveAs(fname);						
					}
					// Reloading the same URL lists the new image and keeps a browser refresh from
					// resending the file.
					Response.Redirect(Request.RawUrl);
				}
			}
			catch(Exception ex)
			{
				Response.Write (ex.Message);
			}					
		}
		
		/// <summary>
		/// True only for a path strictly below the upload root. GetFullPath resolves '..' first, so
		/// upload\a\..\..\web.config ends outside and fails. The appended separator stops a sibling
		/// such as upload2 from matching, the length test rejects the root itself, and case is
		/// ignored.
		/// </summary>
		private bool IsInUploadFolder(String fullpath)
		{
			String root = Path.GetFullPath(Server.MapPath(ROOT_FOLDER)).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			String target = Path.GetFullPath(fullpath);
			return target.StartsWith(root, StringComparison.OrdinalIgnoreCase) && target.Length > root.Length;
		}

		private void ShowPaging(int count,int pg)
		{
			// Ceiling division: 45 files give 45/20 = 2, and since 40 < 45 the total becomes 3
			// pages; zero files give zero pages.
			int total=count / page_size;
			if (total * page_size  <  count)
				total++;
			
			// The link carries the URL-encoded current folder, so moving between pages stays in
			// it.
			string link="/portal/galery/ImageGalery.aspx?pg=@@page&cpath=" + Server.UrlEncode(Request.QueryString["cpath"]);
			paging.Visible=true;
			paging.showing(total,pg,link);					
			
		}
		
		private XmlDocument GenXML (System.IO.FileInfo[] files, bool isadmin, string related_path, int pg)
		{
			// each page will load 20 images 
			int page_start = pg * page_size;
			int page_end   = page_start + page_size;

			// Create XML document
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<galery></galery>");
			// Create root elements		
			XmlElement root;
			
			root= doc.DocumentElement;
		
			// Create rows and items
			XmlElement nodeRow;
			// add new <row> node
			nodeRow = doc.CreateElement("row");
			
			// Only the current slice is walked: zero-based pg 1 covers indices 20 to 39, cut short
			// at the array's end.
			for (int i = page_start; i < page_end && i < files.Length; i++)
			{	
				String imgname=ImageLib.GetFileName(files[i].FullName,'\\');
				if (ImageLib.IsImage(imgname))
				{
					String imgpath=related_path + "/" + imgname;
					imgpath=ResolveUrl(imgpath);
					String jsScript="javascript:doSelect('"+imgpath+"');";
					String del_url="ImageGalery.aspx?action=ImageFileDel&id="+Server.UrlEncode(imgpath);
					// add new <img> node
					XmlElement node = doc.CreateElement("img");
					CommonFunction.AddNode (doc, node, "imgname", imgname);
					
					CommonFunction.AddNode (doc, node, "imgpath", imgpath);
					CommonFunction.AddNode (doc, node, "js",jsScript);
					CommonFunction.AddNode (doc, node, "del_url",del_url);
					
					// Rows break on the file index, not on images added, so a skipped non-image
					// file still uses one of a row's four slots.
					nodeRow.AppendChild (node);
					
					// see if we should close this row and open up another
					if (((i+1) % 4) == 0)
					{
						// close row
						root.AppendChild (nodeRow);
						// open new row
						nodeRow = doc.CreateElement("row");
					}	
				}					
			}
			
			
			// The open row is appended even when a page ends on a row boundary, leaving an empty
			// row element.
			root.AppendChild (nodeRow);
			
			return doc;
		}
		
		private void ImageFile_Load(object sender, System.EventArgs e)
		{
			try
			{
				if (!this.Page.IsPostBack)
				{
					String cpath="";
					if (Request.QueryString["cpath"]!=null)				
						cpath=Request.QueryString["cpath"];
					String virtualPath=ROOT_FOLDER + cpath;
					String serverpath=Server.MapPath(virtualPath);
					// The root itself fails IsInUploadFolder, so the check only applies when cpath
					// is non-empty.
					if (cpath.Length>0 && !IsInUploadFolder(serverpath))
					{
						Response.Write("Folder not found");
						return;
					}
					System.IO.DirectoryInfo dinfo=new System.IO.DirectoryInfo(serverpath);
					System.IO.FileInfo[] files=dinfo.GetFiles();
					// sort files 
					// sort file follow datetime create
					for (int i=0; i < (files.Length - 1); i++)
					{
						for (int j=i+1; j < files.Length; j++)
						{
							// Exchange sort: an older file sitting ahead of a newer one is
							// swapped, so the newest file ends up first.
							if (files[i].CreationTimeUtc.Subtract(files[j].CreationTimeUtc).TotalSeconds<0)
							{
								FileInfo tmp=files[i];
								files[i]=files[j];
								files[j]=tmp;
							}
						}
					}
					// export page number
					int pg=0;
					if (Request.QueryString["pg"]!=null)
					{
						// The query page is one-based; pg=1 becomes index 0.
						pg=Convert.ToInt32(Request.QueryString["pg"])-1;						
					}
					
					ShowPaging(files.Length,pg);
					
					XmlDocument doc=GenXML(files,false,virtualPath,pg);
					
					String xslpath=UrlProvider.RootFolder+ "/portal/galery/imagefile.xsl";
					
					CommonFunction.XMLTransform(xmlTransformer,xslpath,doc);
					
					
				}
			}
			catch(Exception ex)
			{
				Response.Write (ex.Message);
			}
		}

	}
}
