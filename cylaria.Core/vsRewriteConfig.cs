/*
 * Loads URL rewrite rules from an XML file under the application root and keeps the resulting
 * collection in application state, so the file is read once until that entry is cleared.
 */
using System.Xml;
using System.Web;

namespace cylaria.Core
{
	/// <summary>
	/// Summary description for RewriteConfig.
	/// </summary>
	public class vsRewriteConfig
	{
		private vsRewriteRuleCollection _rules=null;
		
		public vsRewriteConfig()
		{
			
		}

		public vsRewriteRuleCollection Rules
		{
			get
			{
				return _rules;
			}
		}
		
		public void CreateRules(string fileName)
		{
			_rules=new vsRewriteRuleCollection();   
			XmlDocument doc=new XmlDocument();
			doc.XmlResolver=null;
			// The file name is appended to the application's physical root path.
			doc.Load(HttpRuntime.AppDomainAppPath+fileName);
			XmlNodeList nodelist=doc.GetElementsByTagName("RewriteRuleList");
			// Only the first RewriteRuleList element is read; a file without one makes nodelist[0]
			// null, which throws NullReferenceException.
			XmlNodeList ndlist=nodelist[0].ChildNodes;
			for (int i=0;i<ndlist.Count;i++)   
			{   
				vsRewriteRule rule=new vsRewriteRule();
				// Children are taken by position, whatever their names: the first is the look-for
				// pattern, the second the redirect target.
				XmlNode ndlookfor=ndlist[i].ChildNodes[0];
				XmlNode ndredirect=ndlist[i].ChildNodes[1];                   	
				rule.LookFor=ndlookfor.InnerText;
				rule.RedirectTo=ndredirect.InnerText;
				_rules.Add(rule);
			}
		}

		public static vsRewriteRuleCollection GetRules()
		{
			// A null entry, such as one cleared by the rewrite code, makes this call read the file
			// again.
			if(HttpContext.Current.Application["RewriteRules"]==null)
			{
				vsRewriteConfig cnfig=new vsRewriteConfig();
				cnfig.CreateRules("rewriterules.xml");
				HttpContext.Current.Application.Lock();
				HttpContext.Current.Application["RewriteRules"]=cnfig.Rules;
				HttpContext.Current.Application.UnLock();

				return cnfig.Rules;
			}
			else
				return (vsRewriteRuleCollection) HttpContext.Current.Application["RewriteRules"];				
		}
	}
}
