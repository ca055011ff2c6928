/*
 * Carries one window's HTML content and cache time between the controller and both pages; Content
 * starts empty, not null.
 */
namespace DocumentHtml
{
	public class DocumentHtmlInfo
	{
		private int _WindowID;
		private int _CacheTime;
		private string _Content="";
		public DocumentHtmlInfo()
		{
		}

		public int WindowID
		{
			get{return _WindowID;}
			set{_WindowID = value;}
		}
		public string Content
		{
			get{return _Content;}
			set{_Content= value;}
		}
		public int CacheTime
		{
			get{return _CacheTime;}
			set{_CacheTime = value;}
		}
	}
}
