/*
 * Shared static helpers for an ASP.NET site: date parsing and formatting, key and email checks,
 * escaping of text for SQL LIKE patterns, conversion of bracket-tagged forum text to HTML, mail
 * sending, XML building and XSLT rendering, and markup for the smilie and editor pickers. Several
 * members read the current HttpContext, so they work only inside a request. The picker links from
 * one_smilie and one_editor call functions defined by the scripts from js_insert_smilie and
 * js_insert_editor, so a page needs both. Page title data goes from ChangeHtmlTitle into
 * HttpContext.Items and comes back out through HtmlTitle, HtmlDescription and HtmlKeyword.
 */
using System;
using System.IO;
using System.Xml;
using System.Web;
using System.Web.Mail;
using System.Text;
using System.Net;
using System.Security.Cryptography;
using System.Xml.Xsl;
using System.Web.UI.WebControls;
using System.Web.Configuration;
namespace cylaria.Core
{
	/// <summary>
	/// Summary description for CommonFunction.
	/// </summary>
	public class CommonFunction
	{
		/// <summary>
		/// Key names for a thanks message and a return URL; nothing in this class reads them.
		/// </summary>
		public const string ThanksMsg		= "MessageThanks";
		public const string ThanksReturnUrl	= "ReturnUrl";
		
		#region HOUR_RECENT
		/// <summary>
		/// Whole hours from d until now. Convert.ToInt32 rounds to the nearest integer, with ties
		/// going to the even number, so 2.5 hours gives 2 and 3.5 gives 4. A date in the future
		/// gives a negative count.
		/// </summary>
		public static int HourRecent(DateTime d)
		{
			TimeSpan span = Now.Subtract(d);
			return Convert.ToInt32(span.TotalHours);
		}
		#endregion
		#region BOOL_VALID
		/// <summary>
		/// Splits the text on '/' and reads the parts as day, month and year. A parse failure, a
		/// missing part or an impossible date such as 31/02/2020 returns false. Parts after the
		/// third are ignored, so "1/2/2020/x" passes.
		/// </summary>
		public static bool DateValid(string _date)
		{
			try
			{
				// A null _date throws here, is caught, and also gives false.
				string[] dd=_date.Split('/');
				int day=Convert.ToInt32(dd[0]);
				int month=Convert.ToInt32(dd[1]);
				int year=Convert.ToInt32(dd[2]);
				DateTime d = new DateTime(year,month,day);
			}
			catch
			{
				return false;
			}
			return true;
		}
		#endregion
		#region DATE_CONVERT

		/// <summary>
		/// Converts a datetime (as string "dd/MM/yyyy") into DateTime object.
		/// </summary>
		/// <param name="_date">date to convert</param>
		/// <returns>a new DateTime object</returns>
		public static DateTime ToDate(string _date)
		{
			// Starts at the current time and keeps it when any step below fails, so bad input
			// cannot be told apart from today without calling DateValid first.
			DateTime d=Now;
			try
			{
				string[] dd=_date.Split('/');
				int day=Convert.ToInt32(dd[0]);
				int month=Convert.ToInt32(dd[1]);
				int year=Convert.ToInt32(dd[2]);
				d = new DateTime(year,month,day);
			}
			catch
			{
			}
			return d;
		}
		/// <summary>
		/// Puts date parts into format as unpadded numbers. For example, "dd/MM/yy hh:mm" for 5
		/// March 2024 14:07 gives "5/3/2024 14:7". "yy" becomes the full year and "hh" the 24-hour
		/// hour.
		/// </summary>
		public static string ToDateString( DateTime _date, string format) 
		{
			// The 1900-01-01 sentinel from BlankDate renders as an HTML non-breaking space instead
			// of a date.
			if(_date==BlankDate()) return "&nbsp;";
			// The replacements are case-sensitive, so "MM" (month) and "mm" (minute) never
			// collide.
			format=format.Replace("dd",_date.Day.ToString());
			format=format.Replace("MM",_date.Month.ToString());
			format=format.Replace("yy",_date.Year.ToString());
			format=format.Replace("hh",_date.Hour.ToString());
			format=format.Replace("mm",_date.Minute.ToString());
			format=format.Replace("ss",_date.Second.ToString());
			return format;
		}
		/// <summary>
		/// Sentinel meaning "no date", compared against by ToDateString.
		/// </summary>
		public static DateTime BlankDate() 
		{
			DateTime d = new DateTime(1900,1,1);
			return d;
		}
		/// <summary>
		/// Today at noon as "yyyy/M/d 12:00:00" without zero padding, e.g. "2024/3/5 12:00:00".
		/// </summary>
		public static string Today_string() 
		{
			DateTime d = CommonFunction.Now;
			int y=d.Year;
			int m=d.Month;
			int day=d.Day;
			string s=y+"/"+m+"/"+day+" 12:00:00";
			return s;
		}
		/// <summary>
		/// Sortable eight-digit key in the form yyyyMMdd, e.g. 5 March 2024 gives "20240305";
		/// FromDateID reverses it.
		/// </summary>
		public static string GetDateID(DateTime d)
		{
			string d_str=d.Day.ToString();
			string m_str=d.Month.ToString();
			string y_str=d.Year.ToString();
			// Padding keeps the key a fixed width, so FromDateID can slice it by position.
			if (d_str.Length==1) d_str="0"+d_str;
			if (m_str.Length==1) m_str="0"+m_str;
			return ""+y_str+m_str+d_str;
		}
		/// <summary>
		/// Reads fixed positions 0-3, 4-5 and 6-7. Shorter input throws
		/// ArgumentOutOfRangeException, and non-digits throw FormatException.
		/// </summary>
		public static DateTime FromDateID(string dateID)
		{
			int year=Convert.ToInt32(dateID.Substring(0,4));
			int month=Convert.ToInt32(dateID.Substring(4,2));
			int day=Convert.ToInt32(dateID.Substring(6,2));
			DateTime d = new DateTime(year,month,day);
			return d; 
		}
		/// <summary>
		/// date system now.
		/// </summary>
		/// <returns>date and time</returns> 
		public static DateTime Now 
		{
			get
			{
				// Local server time; the date helpers in this class read the clock through this
				// property.
				DateTime d = DateTime.Now;
				return d; 
			}
	   
		}
		/// <summary>
		/// Works like ToDate with a separator the caller chooses, but failures throw instead of
		/// falling back. For example, GetDate("5-3-2024", '-') gives 5 March 2024.
		/// </summary>
		public static DateTime GetDate(string date, char spliter) 
		{
			string[] ds = date.Split(spliter);
			int day = Convert.ToInt32(ds[0]);
			int month= Convert.ToInt32(ds[1]);
			int year = Convert.ToInt32(ds[2]);
			return new DateTime(year,month,day);
		}
		#endregion

		#region CHECK_UNICODE
		/// <summary>
		/// True when any character is outside 7-bit ASCII (code above 127); empty text gives false.
		/// </summary>
		public static bool unicode_string(string txt) 
		{
			char[] chars = txt.ToCharArray();
			int i=0;
			while (i<chars.Length) 
			{
				if (chars[i]>127) return true;
				i++;
			}
			return false;
		}

		#endregion

		#region VALID_KEY
		/// <summary>
		/// Only ASCII letters, digits, underscore and hyphen count; accented letters fail.
		/// </summary>
		public static bool NormalChar(char c) 
		{
			if (c<='z' && c>='a') return true; 
			if (c<='Z' && c>='A') return true; 
			if (c<='9' && c>='0') return true; 
			if (c=='_') return true;
			if (c=='-') return true;
			return false;
		}
		/// <summary>
		/// True when every character passes NormalChar, so an empty key returns true.
		/// </summary>
		public static bool validate_key(string key) 
		{
			char[] chars = key.ToCharArray();
			int i=0;
			while (i<chars.Length) 
			{
				if (!NormalChar(chars[i])) return false;
				i++;
			}
			return true;
		}
		#endregion

		#region SQL_NORMAL
		/// <summary>
		/// Doubles single quotes for a quoted SQL literal and wraps %, [ and ] in brackets so they
		/// match literally in a LIKE pattern. For example, "50%[a]" becomes "50[%][[]a[]]".
		/// </summary>
		public static string NormalizeSQL(string query) 
		{
			query=query.Replace("'","''");
			query=System.Text.RegularExpressions.Regex.Replace(query,@"[%\[\]]","[$0]");
			return query;
		}
		#endregion

		#region HTML_VIEW
		/// <summary>
		/// Returns false if any character of s is one of the listed delimiters (whitespace, quotes,
		/// brackets, angle brackets and similar). get_link passes one character at a time, and an
		/// empty string gives true.
		/// </summary>
		private static bool link_continue_char(string s)
		{
			bool result=true;
			char[] c = s.ToCharArray();
			for(int i =0; i<c.Length; i++)
			{
				switch(c[i])
				{
					case ' ':
						result=false;
						break;
					case '\t':
						result=false;
						break;
					case '\n':
						result=false;
						break;
					case '\r':
						result=false;
						break;
					case '"':
						result=false;
						break;
					case ')':
						result=false;
						break;
					case '(':
						result=false;
						break;
					case '!':
						result=false;
						break;
					case '[':
						result=false;
						break;
					case '{':
						result=false;
						break;
					case '^':
						result=false;
						break;
					case '~':
						result=false;
						break;
					case '$':
						result=false;
						break;
					case '*':
						result=false;
						break;
					case ';':
						result=false;
						break;
					case '<':
						result=false;
						break;
					case '>':
						result=false;
						break;
					case '|':
						result=false;
						break;
					case '\\':
						result=false;
						break;
					case ']':
						result=false;
						break;
					case '}':
						result=false;
						break;
					case '@':
						result=false;
						break;
					case '\'':
						result=false;
						break;
				}
			}
			return result;
		}
		/// <summary>
		/// Collects characters from idx up to the first delimiter or the end of content. The
		/// returned token therefore starts with the "#link#" marker that ConvertLink placed there.
		/// </summary>
		private static string get_link(string content, int idx)
		{
			string result="";
			int i=idx;

			while (i<content.Length)
			{
				string s=content.Substring(i,1);
				if (!link_continue_char(s)) break;
				result=result+s;
				i++;
			}
			return result;
		}
		/// <summary>
		/// Removes every marker and builds an anchor. Its visible text is cut to 30 characters plus
		/// "...", while href keeps the full address.
		/// </summary>
		private static string get_new_link(string link)
		{
			int len=30;
			link=link.Replace("#link#","");
			string show=link;
			if (show.Length>len) show=show.Substring(0,len)+"...";
			return "<a href='"+link+"'>"+show+"</a>";
		}
		/// <summary>
		/// Closing tags are dropped and both cases of the opening tag become "#link#", so a link
		/// ends at the first delimiter rather than at [/link]. Each pass finds the first marker,
		/// reads its token and replaces every copy of that token at once. The loop ends when no
		/// marker remains, because each replacement text has its markers removed.
		/// </summary>
		private static string ConvertLink(string content)
		{
			content=content.Replace("[/link]","");
			content=content.Replace("[/LINK]","");
			content=content.Replace("[LINK]","[link]");
			content=content.Replace("[link]","#link#");
			int idx=-1;
			while (true)
			{
				idx=content.IndexOf("#link#",0);

				if (idx!=-1)
				{
					string link=get_link(content, idx);
					string new_link=get_new_link(link);
					content=content.Replace(link, new_link);
				}
				else break;
			}
			return content;
		}
		/// <summary>
		/// Case-sensitive: only the tag names passed by the caller are converted. For example,
		/// "[red]hi[/red]" becomes "&lt;FONT color=red&gt;hi&lt;/FONT&gt;".
		/// </summary>
		private static string ConvertColor(string color, string content)
		{
			content=content.Replace("["+color+"]","<FONT color="+color+">");
			content=content.Replace("[/"+color+"]","</FONT>");
			return content;
		}
		//content to content-html
		public static string ToHtmlContent(string content) 
		{
			// Typed markup shows as text; '&' stays as typed so links keep their query strings.
			content=HttpUtility.HtmlEncode(content).Replace("&amp;","&");
			// Line breaks become <br> after encoding, so these tags are not escaped. "\r\n" is
			// replaced first so Windows line ends leave no stray carriage return.
			content=content.Replace("\r\n","<br>");
			content=content.Replace("\n","<br>");
			// Both all-lower and all-upper tag forms are mapped, so [B]...[/b] also works. Other
			// mixed case, such as [Img], stays as text.
			content=content.Replace("[b]","<b>"); content=content.Replace("[/b]","</b>");
			content=content.Replace("[B]","<b>"); content=content.Replace("[/B]","</b>");
			content=content.Replace("[i]","<i>"); content=content.Replace("[/i]","</i>");
			content=content.Replace("[I]","<i>"); content=content.Replace("[/I]","</i>");
			content=content.Replace("[u]","<u>"); content=content.Replace("[/u]","</u>");
			content=content.Replace("[U]","<u>"); content=content.Replace("[/U]","</u>");
			// The text between [img] and [/img] becomes the src attribute value as typed.
			content=content.Replace("[img]","<img src=\"");content=content.Replace("[/img]","\">");
			content=content.Replace("[IMG]","<img src=\"");content=content.Replace("[/IMG]","\">");
			content=content.Replace("[quote]","<div align=center><div style='width:95%; border:solid 1px; margin: 4px' align=left>quote:<br>");
			content=content.Replace("[/quote]","</div></div>");
			// Wraps the enclosed address in a Windows Media Player ActiveX object as its Filename
			// parameter.
			content=content.Replace("[AUDIO]","<OBJECT ID=\"WindowsMediaPlayer\" height=\"330\" width=\"350\"  classid=\"clsid:22D6F312-B0F6-11D0-94AB-0080C74C7E95\"  codebase=\"http://activex.microsoft.com/activex/controls/mplayer/en/nsmp2inf.cab#Version=5,1,52,701\"  standby=\"Loading Microsoft® Windows® Media Player components...\"  type=\"application/x-oleobject\"><param name=\"autoStart\" value=0><param name=\"Filename\" value=\"");content=content.Replace("[/AUDIO]","\"></OBJECT>");
			content=content.Replace("[audio]","<OBJECT ID=\"WindowsMediaPlayer\" height=\"330\" width=\"350\"  classid=\"clsid:22D6F312-B0F6-11D0-94AB-0080C74C7E95\"  codebase=\"http://activex.microsoft.com/activex/controls/mplayer/en/nsmp2inf.cab#Version=5,1,52,701\"  standby=\"Loading Microsoft® Windows® Media Player components...\"  type=\"application/x-oleobject\"><param name=\"autoStart\" value=0><param name=\"Filename\" value=\"");content=content.Replace("[/audio]","\"></OBJECT>");

			content=ConvertColor("red",content);
			content=ConvertColor("green",content);
			content=ConvertColor("blue",content);
			content=ConvertColor("lime",content);
			content=ConvertColor("teal",content);
			content=ConvertColor("aqua",content);
			content=ConvertColor("navy",content);
			content=ConvertColor("purple",content);
			content=ConvertColor("fuchsia",content);
			content=ConvertColor("maroon",content);
			content=ConvertColor("margenta",content);
			content=ConvertColor("pink",content);

			// Each code from mySmilie's smilie_list is replaced by an img tag pointing at that
			// entry's Value; this happens before links are converted.
			mySmilie f = new mySmilie();
			DataParameter[] ps = f.smilie_list();
			for(int i=0; i<ps.Length; i++)
			{
				string rp = "<img src='"+ps[i].Value+"'>";
				content = content.Replace(ps[i].ParameterName,rp);
			}
			// Link conversion runs after line breaks became "<br>", and '<' ends a link, so a URL
			// at the end of a line does not swallow the break.
			content=ConvertLink(content);
			// Alignment and code tags map to HTML tags of the same name, e.g. "[center]" becomes
			// "<center>" and "[/code]" becomes "</code>". Only lower case is matched.
			content=System.Text.RegularExpressions.Regex.Replace(content,@"\[(/?(left|center|right|code))\]","<$1>");
			return  content;
		}
		#endregion

		#region KEY_GUID
		/// <summary>
		/// 32 hexadecimal characters with the hyphens removed.
		/// </summary>
		public static string GetGuid()
		{
			return Guid.NewGuid().ToString().Replace("-","");
		}
		#endregion

		#region USER_INFO
		/// <summary>
		/// Vietnamese display label for a gender code. "NOT_SET", null and any unknown code all get
		/// the same label.
		/// </summary>
		public static string GenderName(string GenderID)
		{
			string result="";
			switch(GenderID)
			{
				case "MALE":
					result="Nam";
					break;
				case "FEMALE":
					result="Nữ";
					break;
				case "NOT_SET":
					result="Không xác định";
					break;
				default:
					result="Không xác định";
					break;
			}
			return result;
		}
		#endregion

		#region FILL
		/// <summary>
		/// Remainder from truncating division, with the same sign rule as %. For example, mod(17,5)
		/// = 17-3*5 = 2 and mod(-7,3) = -1. If one is 0, it throws DivideByZeroException.
		/// </summary>
		public static int mod(int big, int one)
		{
			int i= big/one;
			return big-i*one;
		}
		/// <summary>
		/// Appends items "1" through count, each with text equal to its value, without clearing
		/// existing items. A count of 0 or less adds nothing.
		/// </summary>
		public static void fill_order(int count, ref DropDownList ddl)
		{
			for(int i=0;i<count;i++)
			{
				ListItem li = new ListItem();
				li.Text=Convert.ToString(i+1);
				li.Value=li.Text;
				ddl.Items.Add(li);
			}
		}
		/// <summary>
		/// Returns a client-side call to button_set_focus with the id in quotes; the page must
		/// define that script function.
		/// </summary>
		public static string SetFocusJS(string clientID)
		{
			string result="button_set_focus('"+clientID+"')";
			return result;
		}
		#endregion

		#region CREATE FILTERS
		public static string CreatePanelFilter(string mask)
		{
			string result = "<a href='"+mask.Replace("@@char","all")+"'>all</a> ";
			for(char c='A'; c<='Z'; c++)
			{
				result += "<a href='"+mask.Replace("@@char",c.ToString())+"'>"+c+"</a> ";
			}
			return result;
		}
		#endregion

		#region EMAIL
		/// <summary>
		/// Settings come from the appSettings keys smtpServer, smtpUser, smtpPassword and smtpPort,
		/// and the SMTP user doubles as the From address. The mail goes out as UTF-8 HTML through
		/// System.Web.Mail. CDO fields turn on authentication and SSL and supply the port and
		/// credentials.
		/// </summary>
		public static void SendMail(string to, string subject, string body)
		{
			string smtpServer = WebConfigurationManager.AppSettings["smtpServer"];
			string smtpUser   = WebConfigurationManager.AppSettings["smtpUser"];
			string smtpPass   = WebConfigurationManager.AppSettings["smtpPassword"];
			string smtpPort   = WebConfigurationManager.AppSettings["smtpPort"];

			MailMessage objMail = new MailMessage();
			objMail.From=smtpUser;
			objMail.To=to;
			objMail.Subject=subject;
			objMail.Body=body;
			objMail.BodyEncoding=System.Text.Encoding.UTF8; 
			objMail.BodyFormat=MailFormat.Html;
			//Authentication
			objMail.Fields["http://schemas.microsoft.com/cdo/configuration/smtpauthenticate"]=1;
			objMail.Fields["http://schemas.microsoft.com/cdo/configuration/smtpserverport"]=smtpPort;
			//SMTP User
			objMail.Fields["http://schemas.microsoft.com/cdo/configuration/sendusername"]=smtpUser;
			objMail.Fields["http://schemas.microsoft.com/cdo/configuration/sendpassword"]=smtpPass;
			//Use SSL
			objMail.Fields["http://schemas.microsoft.com/cdo/configuration/smtpusessl"] = "true";

			// SmtpServer is a static setting on SmtpMail and is set just before each send.
			SmtpMail.SmtpServer=smtpServer;
			SmtpMail.Send(objMail);
		}
		public static bool validate_email(string email)
		{
			if (email.IndexOf("@")==-1) return false;
			string[] es = email.Split('@');
			if (es.Length!=2) return false;
			return true;
		}
		#endregion

		#region XML + XSLT
		/// <summary>
		/// Raised by ChangeHtmlTitle with the new title as sender. Handlers on this static event
		/// stay attached across requests until they are removed.
		/// </summary>
		public static event EventHandler HtmlTitleChange;
		// Kept per request, so concurrent pages never read each other's values.
		private static string docTitle		{ get { return (string)HttpContext.Current.Items["docTitle"]; } set { HttpContext.Current.Items["docTitle"]=value; } }
		private static string docDesc		{ get { return (string)HttpContext.Current.Items["docDesc"]; } set { HttpContext.Current.Items["docDesc"]=value; } }
		private static string docKeyword	{ get { return (string)HttpContext.Current.Items["docKeyword"]; } set { HttpContext.Current.Items["docKeyword"]=value; } }
		/// <summary>
		/// Stores the three values for the current request, then notifies subscribers. HtmlTitle,
		/// HtmlDescription and HtmlKeyword return null until this is called in the request.
		/// </summary>
		public static void ChangeHtmlTitle(string title, string desc, string keyword)
		{
			docTitle=title;
			docDesc=desc;
			docKeyword=keyword;
			
			if (HtmlTitleChange!=null)
			{
				EventArgs e = new EventArgs ();
				HtmlTitleChange(docTitle,e);
			}
		}
		public static string HtmlDescription		{ get { return docDesc; } }
		public static string HtmlTitle				{ get { return docTitle; } }
		public static string HtmlKeyword			{ get { return docKeyword; } }
		
		
		
		/// <summary>
		/// Raised by AddHtmlHead with the head markup as sender.
		/// </summary>
		public static event EventHandler HtmlHeadAdd;
		/// <summary>
		/// Nothing is stored: with no subscriber, the markup is discarded.
		/// </summary>
		public static void AddHtmlHead(string s)
		{
			if (HtmlHeadAdd!=null)
			{
				EventArgs e = new EventArgs ();
				HtmlHeadAdd(s,e);
			}
		}
		/// <summary>
		/// xmlRootNode must be a well-formed document such as "&lt;data/&gt;". The declaration is
		/// created first but inserted only after root_folder is added, placed before the root
		/// element so it heads the output.
		/// </summary>
		public static XmlElement LoadRootNode(XmlDocument doc, string xmlRootNode)
		{
			doc.LoadXml(xmlRootNode);
			XmlDeclaration xmldecl;
			xmldecl=doc.CreateXmlDeclaration("1.0","utf-8","yes");
			XmlElement root=doc.DocumentElement;

			string rootFolder=UrlProvider.RootFolder;
			AddNode(doc, root, "root_folder", rootFolder);
			doc.InsertBefore(xmldecl,root);
			return root;
		}
		/// <summary>
		/// Throws on an empty url. An HTTP error status surfaces as a WebException from
		/// GetResponse. The body is read as UTF-8 whatever charset the server declares.
		/// </summary>
		public static string GetHTMLFromURL(string url)
		{
			if (url.Length==0) throw new Exception("Invalid Url");
			string result="";
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
			using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
			{
				Stream receiveStream = res.GetResponseStream();
				StreamReader sr = new StreamReader( receiveStream, Encoding.UTF8 );
				result=sr.ReadToEnd();
				res.Close();
				sr.Close();
			}
			return result;
		}
		/// <summary>
		/// Uses the same request path as GetHTMLFromURL, but parses the response into a new
		/// XmlDocument.
		/// </summary>
		public static XmlDocument GetXmlDoc(string url)
		{
			if (url.Length==0) throw new Exception("Invalid Url");
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
			XmlDocument doc = new XmlDocument();
			using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
			{
				Stream receiveStream = res.GetResponseStream();
				StreamReader sr = new StreamReader( receiveStream, Encoding.UTF8 );
				// With no resolver, DTDs and external entities referenced by the response are not
				// fetched.
				doc.XmlResolver = null;
				doc.Load(sr);
				res.Close();
				sr.Close();
			}
			return doc;
		}
		/// <summary>
		/// Gives the Xml control the document and the stylesheet at fname_template, then calls
		/// DataBind on it. fname_template is a virtual path resolved by LoadXmlTransform.
		/// </summary>
		public static void XMLTransform(Xml xml, string fname_template, XmlDocument doc)
		{
			xml.Document=doc;
			xml.Transform=LoadXmlTransform(fname_template);
			xml.DataBind();
		}
		/// <summary>
		/// Maps the virtual path through the current request's Server, so it needs an HttpContext.
		/// The stylesheet is loaded from disk on every call; nothing is cached.
		/// </summary>
		public static XslTransform LoadXmlTransform(string virtual_path)
		{
			string fname = HttpContext.Current.Server.MapPath(virtual_path);
			XslTransform xt = new XslTransform();
			xt.Load(fname);
			return xt;
		}
		/// <summary>
		/// InnerText stores text as a text node, so characters such as '&lt;' and '&amp;' are
		/// escaped on output.
		/// </summary>
		public static void AddNode(XmlDocument doc, XmlElement parent, string name, string text)
		{
			XmlElement el = doc.CreateElement(name);
			el.InnerText = text;
			parent.AppendChild(el);
		}
		/// <summary>
		/// Appending an attribute whose name the element already has replaces the old one.
		/// </summary>
		public static void AddAttribute(XmlDocument doc, XmlElement parent, string name, string text)
		{
			XmlAttribute at = doc.CreateAttribute(name);
			at.InnerText = text;
			parent.Attributes.Append(at);
		}
		/// <summary>
		/// Creates or overwrites the file at the mapped virtual path and writes doc as UTF-8
		/// without indentation.
		/// </summary>
		public static void WriteXML(string filename, XmlDocument doc)
		{
			XmlTextWriter writer = new XmlTextWriter(HttpContext.Current.Server.MapPath(filename),Encoding.UTF8);
			doc.WriteTo(writer);
			
			writer.Flush();
			writer.Close();
		}
		#endregion
				
		#region PAGE
		/// <summary>
		/// Read once from appSettings "page_size", then cached in Application state for all
		/// requests. A missing setting converts to 0, and that 0 is cached.
		/// </summary>
		public static int PageSize
		{
			get
			{
				if (HttpContext.Current.Application["page_size"]!=null) return Convert.ToInt32(HttpContext.Current.Application["page_size"]);
			    else 
				{
					int p = Convert.ToInt32(WebConfigurationManager.AppSettings["page_size"]);
					HttpContext.Current.Application["page_size"]=p;
					return p;
				}
			}
		}
		#endregion

		#region SMILIE & FUng DUNG CHO SAU NAY
		/// <summary>
		/// Script defining insertsmilie for the text box with the given client id. Where the box
		/// has a stored caretPos (an IE TextRange), the code replaces the selection, adding a space
		/// if the selected text ended in one. Otherwise it appends to the end.
		/// </summary>
		public static string js_insert_smilie(string content_control_clienID)
		{
			string js=@"
<script language='javascript'>
  function insertsmilie(smilieface) {
 var content = document.getElementById('"+content_control_clienID+@"');
 if (content.createTextRange && content.caretPos) {
 var caretPos = content.caretPos;
 caretPos.text = caretPos.text.charAt(caretPos.text.length - 1) == ' ' ? smilieface + ' ' : smilieface;
 } else {
 content.value+=smilieface;
 }
 content.focus();
 }
 </script>
";
			return js;
		}
		/// <summary>
		/// Same as js_insert_smilie, but inserteditor builds a tag pair by turning the first '['
		/// into "[/", so "[b]" inserts "[b][/b]".
		/// </summary>
		public static string js_insert_editor(string content_control_clienID)
		{
			string js=@"
<script language='javascript'>
  function inserteditor(editor) {
 var editor_close=editor.replace('[', '[/'); var editors = editor + editor_close; var content = document.getElementById('"+content_control_clienID+@"');
 if (content.createTextRange && content.caretPos) {
 var caretPos = content.caretPos;
 caretPos.text = caretPos.text.charAt(caretPos.text.length - 1) == ' ' ? editors + ' ' : editors;
 } else {
 content.value+=editors;
 }
 content.focus();
 }
 </script>
";
			return js;
		}
		/// <summary>
		/// Picker link that calls insertsmilie with code; one_editor below does the same with
		/// inserteditor.
		/// </summary>
		private static string one_smilie(string url, string code)
		{
			string rs="<a href=\"javascript:insertsmilie('"+code+"')\" alt='smilie("+code+")'><img src='"+url+"' border=0></a>";
			return rs;
		}
		private static string one_editor(string url, string code)
		{
			string rs="<a href=\"javascript:inserteditor('"+code+"')\" alt='editor("+code+")'><img src='"+url+"' border=0></a>";
			return rs;
		}
		/// <summary>
		/// 35 code-to-image pairs under the site root; the last five are alternate codes for images
		/// already listed. list_images_smilies depends on the order of the first 30.
		/// </summary>
		public static DataParameter[] smilie_list()
		{
			string root=UrlProvider.RootFolder;
			DataParameter[] ps = new DataParameter[]{

														new DataParameter("[:)]", root+"/images/icon_smile/icon_smile.gif"),
														new DataParameter("[:D]", root+"/images/icon_smile/icon_smile_big.gif"),
														new DataParameter("[;)]", root+"/images/icon_smile/icon_smile_wink.gif"),
														new DataParameter("[:I]", root+"/images/icon_smile/icon_smile_blush.gif"),
														new DataParameter("[:0]", root+"/images/icon_smile/icon_smile_shock.gif"),
														new DataParameter("[:(!]", root+"/images/icon_smile/icon_smile_angry.gif"),
														new DataParameter("[:(]", root+"/images/icon_smile/icon_smile_sad.gif"),
														new DataParameter("[8)]", root+"/images/icon_smile/icon_smile_shy.gif"),
														new DataParameter("[:P]", root+"/images/icon_smile/icon_smile_tongue.gif"),
														new DataParameter("[:X]", root+"/images/icon_smile/icon_smile_kisses.gif"),
														new DataParameter("[:))]", root+"/images/icon_smile/verybig.gif"),
														new DataParameter("[:((]", root+"/images/icon_smile/Cry.gif"),
														new DataParameter("[@};-]", root+"/images/icon_smile/Rose.gif"),
														new DataParameter("[3-)]", root+"/images/icon_smile/Monkey.gif"),
														new DataParameter("[80)]", root+"/images/icon_smile/Pig.gif"),
														new DataParameter("[15]", root+"/images/icon_smile/15.gif"),
														new DataParameter("[12]", root+"/images/icon_smile/12.gif"),
														new DataParameter("[4]", root+"/images/icon_smile/4.gif"),
														new DataParameter("[18]", root+"/images/icon_smile/18.gif"),
														new DataParameter("[5]", root+"/images/icon_smile/5.gif"),
														new DataParameter("[6]", root+"/images/icon_smile/6.gif"),
														new DataParameter("[7]", root+"/images/icon_smile/7.gif"),
														new DataParameter("[8]", root+"/images/icon_smile/8.gif"),
														new DataParameter("[13]", root+"/images/icon_smile/13.gif"),
														new DataParameter("[14]", root+"/images/icon_smile/14.gif"),
														new DataParameter("[1]", root+"/images/icon_smile/1.gif"),
														new DataParameter("[16]", root+"/images/icon_smile/16.gif"),
														new DataParameter("[11]", root+"/images/icon_smile/11.gif"),
														new DataParameter("[17]", root+"/images/icon_smile/17.gif"),
														new DataParameter("[9]", root+"/images/icon_smile/9.gif"),
														new DataParameter("[:d]", root+"/images/icon_smile/icon_smile_big.gif"),
														new DataParameter("[:i]", root+"/images/icon_smile/icon_smile_blush.gif"),
														new DataParameter("[:o]", root+"/images/icon_smile/icon_smile_shock.gif"),
														new DataParameter("[:p]", root+"/images/icon_smile/icon_smile_tongue.gif"),
														new DataParameter("[:x]", root+"/images/icon_smile/icon_smile_kisses.gif")
													};
			return ps;
		}
		/// <summary>
		/// 13 editor tags, each paired with its button image; list_images_editor shows all of them
		/// in this order.
		/// </summary>
		public static DataParameter[] editor_function_list()
		{
			string root=UrlProvider.RootFolder;
			DataParameter[] ps = new DataParameter[]{ 
														new DataParameter("[img]", root+"/images/editor/image.gif"),
														new DataParameter("[audio]", root+"/images/editor/audio.gif"),
														new DataParameter("[link]", root+"/images/editor/link.gif"),
														new DataParameter("[left]", root+"/images/editor/left.gif"),
														new DataParameter("[center]", root+"/images/editor/center.gif"),
														new DataParameter("[right]", root+"/images/editor/right.gif"),
														new DataParameter("[red]", root+"/images/editor/red.gif"),
														new DataParameter("[green]", root+"/images/editor/green.gif"),
														new DataParameter("[blue]", root+"/images/editor/blue.gif"),
														new DataParameter("[b]", root+"/images/editor/bold.gif"),
														new DataParameter("[i]", root+"/images/editor/italic.gif"),
														new DataParameter("[u]", root+"/images/editor/underline.gif"),
														new DataParameter("[code]", root+"/images/editor/code.gif")
													};
			return ps;
		}
		public static string list_images_editor()
		{
			string rs="";
			DataParameter [] ps = editor_function_list();
			for(int i=0; i<ps.Length; i++)
				rs+=one_editor(ps[i].Value.ToString(), ps[i].ParameterName);
			return rs;
		}
		/// <summary>
		/// Shows entries 0-17 on one row and 18-29 on the next. Only the first 30 codes get
		/// buttons, and the list must hold at least 30 entries.
		/// </summary>
		public static string list_images_smilies()
		{
			string rs="";
			DataParameter [] ps = smilie_list();
			for(int i=0; i<=17; i++)
				rs+=one_smilie(ps[i].Value.ToString(), ps[i].ParameterName);
			
			rs+="<br>";
			for(int i=18; i<=29; i++)
				rs+=one_smilie(ps[i].Value.ToString(), ps[i].ParameterName);
			return rs;
		}
		#endregion
		#region FILE
		
		/// <summary>
		/// Reads the whole file; filename is a file-system path, not a virtual path mapped like
		/// WriteXML's.
		/// </summary>
		public static string ReadFile(string filename)
		{
			StreamReader sr = new StreamReader(filename);
			string s = sr.ReadToEnd();
			sr.Close();
			return s;
		}
		/// <summary>
		/// Writes html plus a line break only when the file does not exist yet; an existing file is
		/// left unchanged.
		/// </summary>
		public static void WriteFile(string fname, string html)
		{
			FileInfo f = new FileInfo(fname);
			if (!f.Exists)
			{
				StreamWriter sw= f.CreateText();
				sw.WriteLine(html);
				sw.Close();
			}
		}

		#endregion
	}
}
