/*
 * Renders page navigation for a list and supplies matching page counts and page-sized data. Page
 * counts come from the "page_size" app setting and a count query. The showing overloads turn a
 * page count and a 0-based current page into First, Back, Next and Last link URLs. They also build
 * a windowed XML list of page numbers, which an XSL stylesheet renders into xmlPaging. Every URL
 * is made by replacing "@@page" in a caller-supplied format with a 1-based page number, and
 * LoadData uses the same page size so its rows match those links.
 */
namespace cylaria.Paging
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Xml;
	using System.Xml.Xsl;
	using System.Web;
	using System.Web.Caching;
	using System.Web.Security;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Web.Configuration;
	using cylaria.Core;

	public class vsPaging : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.HyperLink lnkFirst;
		protected System.Web.UI.WebControls.HyperLink lnkLast;
		protected System.Web.UI.HtmlControls.HtmlTable tblPaging;
		protected System.Web.UI.WebControls.HyperLink lnkNext;
		protected System.Web.UI.WebControls.Xml xmlPaging;
		protected System.Web.UI.WebControls.HyperLink lnkBack;

		protected override void OnInit(EventArgs e)
		{
			// The Load handler is attached here before base.OnInit runs; the handler itself does
			// nothing.
			this.Load += new System.EventHandler(this.vsPaging_Load);
			base.OnInit(e);
		}
		
		private void vsPaging_Load(object sender, System.EventArgs e)
		{
			
		}

		public int CountPage(string tableName)
		{
			int iPageSize = Convert.ToInt32(WebConfigurationManager.AppSettings["page_size"]);
			string strSQL = "SELECT Count(*) FROM " + tableName;
			// A null result is reported as zero pages rather than converted.
			object oCount = DataFactory.ExecuteScalar(strSQL);
			if (oCount != null)
			{
				int iCount = Convert.ToInt32(oCount);
				int iPageCount = iCount/iPageSize;
				// Rounds up so a partial last page counts: 45 rows with page size 10 gives 45/10 =
				// 4, and 40 < 45 raises it to 5.
				if (iPageCount*iPageSize < iCount) iPageCount ++;
				return iPageCount;
			}
			else return 0;
		}

		public int CountPage2(string querryString)
		{
			int iPageSize = Convert.ToInt32(WebConfigurationManager.AppSettings["page_size"]);
			// Unlike CountPage, the caller's whole query is run, and its scalar result is treated
			// as the row count.
			object oCount = DataFactory.ExecuteScalar(querryString);
			if (oCount != null)
			{
				int iCount = Convert.ToInt32(oCount);
				int iPageCount = iCount/iPageSize;
				if (iPageCount*iPageSize < iCount) iPageCount ++;
				return iPageCount;
			}
			else return 0;
		}

		private void PageListing(int page_count, int current_page, string format)
		{
			// Shows at most 20 page numbers, about 10 on each side of the current page, clipped to
			// 0 and page_count.
			int iMaxPageListing = 20;
			int iFromPage = 0;
			int iToPage = page_count;
			if (current_page - iMaxPageListing/2 >= iFromPage)
				iFromPage = current_page - iMaxPageListing/2;
			// Example: page_count 50 and current_page 3 give a window of 0 to 13, listed as pages
			// 1 to 13; current_page 30 gives 20 to 40.
			if (current_page + iMaxPageListing/2 <= iToPage)
				iToPage = current_page + iMaxPageListing/2;
			//Create List
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<pages></pages>");
			XmlElement elemnt = doc.DocumentElement;
			for (int i=iFromPage;i<iToPage;i++)
			{
				string link = format.Replace("@@page", Convert.ToString(i+1));
				XmlElement eChild = doc.CreateElement("page");
				CommonFunction.AddNode(doc, eChild, "name", Convert.ToString(i+1));
				CommonFunction.AddNode(doc, eChild, "link", link);
				// current_page is 0-based like the loop index, so the marked entry is the one
				// whose name is current_page + 1.
				if (current_page == i) CommonFunction.AddNode(doc, eChild, "current", "true");
				elemnt.AppendChild(eChild);
			}
			string styleSheet = UrlProvider.RootFolder + @"/portal/controls/vspaging.xsl";
			CommonFunction.XMLTransform(xmlPaging, styleSheet, doc);
		}

		/// <summary>
		/// showing paging array.
		/// </summary>
		/// <param name="tableName">table name</param>
		/// <param name="currentPage">current page 0-based</param>
		/// <param name="format">format is a string containt "@@page". </param>
		public void showing(string tableName, int currentPage, string format) 
		{
			int countPage = CountPage(tableName);
			// With a single page or none, the whole pager table is hidden and no links are set.
			if (countPage <= 1) tblPaging.Visible = false;
			else
			{
				PageListing(countPage, currentPage, format);
				lnkFirst.NavigateUrl = format.Replace("@@page", "1"); 
				lnkLast.NavigateUrl = format.Replace("@@page", countPage.ToString());
				// The previous page's 1-based number equals the 0-based currentPage, so page index
				// 4 (shown as 5) links back to "4".
				if (currentPage != 0) lnkBack.NavigateUrl = format.Replace("@@page", Convert.ToString(currentPage)); else lnkBack.Enabled = false;
				// currentPage + 2 is the 1-based number of the next page; on the last page Next is
				// disabled instead.
				if (currentPage != countPage-1) lnkNext.NavigateUrl = format.Replace("@@page", Convert.ToString(currentPage+2)); else lnkNext.Enabled = false;
			}
		}

		/// <summary>
		/// returns a datatable loaded with paging object.
		/// </summary>
		/// <param name="strSQL">Sql string</param>
		/// <param name="pg">current page, 0-based.</param>
		/// <returns>returns a datatable loaded with paging object.</returns>
		public DataTable LoadData(string strSQL, int pg)
		{
			int iPageSize = Convert.ToInt32(WebConfigurationManager.AppSettings["page_size"]);
			// Converts the 0-based page into a row offset: page 2 with size 10 starts at row 20.
			int iCurrentRecord = pg * iPageSize; 
            DataTable dtList = DataFactory.LoadPage(strSQL, iCurrentRecord, iPageSize);
			return dtList;
		}

		/// <summary>
		/// showing paging array.
		/// </summary>
		/// <param name="countPage">page count</param>
		/// <param name="currentPage">current page 0-based</param>
		/// <param name="format">format is a string containt "@@page". </param>
		public void showing(int countPage, int currentPage, string format) 
		{
			// Same as the table-based overload, except that the caller supplies the page count.
			if (countPage <= 1) tblPaging.Visible = false;
			else
			{
				PageListing(countPage, currentPage, format);
				lnkFirst.NavigateUrl = format.Replace("@@page", "1"); 
				lnkLast.NavigateUrl = format.Replace("@@page", countPage.ToString());
				if (currentPage != 0) lnkBack.NavigateUrl = format.Replace("@@page", Convert.ToString(currentPage)); else lnkBack.Enabled = false;
				if (currentPage != countPage-1) lnkNext.NavigateUrl = format.Replace("@@page", Convert.ToString(currentPage+2)); else lnkNext.Enabled = false;
			}
		}

		public string ListPage(int countPage, string format)
		{
			string b = "";
			// Builds plain anchor HTML for every page from 1 to countPage, each followed by a
			// non-breaking space; a count of zero or less gives an empty string.
			for (int p=0; p<countPage; p++)
			{
				string strPage = Convert.ToString((p+1));
				b += "<a href='" + format.Replace("@@page", strPage)+ "'>" + strPage + "</a>&nbsp;";
			}
			return b;
		}
	}
}
