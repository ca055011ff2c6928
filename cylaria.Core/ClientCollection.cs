/*
 * Keeps the distinct client IPs seen on one day, keyed by IP string, and moves them to and from a
 * per-day XML log file. LoadDate fills the table from that file. Add records new IPs and sets
 * CollectionChange so a caller knows when to save. GenDoc writes the table back as a ClientIPs
 * document with an IP and a LastUpdate under each ClientIP element.
 */
using System;
using System.Collections;
using System.Xml;
using System.IO;
using System.Web;

namespace cylaria.Core
{
	/// <summary>
	/// Summary description for ClientCollection.
	/// </summary>
	public class ClientCollection
	{
		private Hashtable _ips= new Hashtable();
		private bool _collectionChange=false;

		public ClientCollection()
		{
		}

		/// <summary>
		/// Returns null for an IP that was never added.
		/// </summary>
		public ClientIP this[string ip]
		{
			get{		return (ClientIP) _ips[ip];	}
		}

		public void Add(string ip)
		{
			// Resetting first means CollectionChange reports only the latest Add: true when that
			// IP was new, false when it was already present.
			_collectionChange=false;
			ClientIP c= new ClientIP(ip);
			if(!Existed(ip))
			{
				_collectionChange=true;
			
				_ips.Add(ip, c);
			}
		}

		public bool Existed(string ip)
		{
			return _ips.Contains(ip);
		}
		/// <summary>
		/// Returns the text of the first descendant with that tag, or an empty string when there is
		/// none.
		/// </summary>
		private string GetValue(XmlElement e, string tag)
		{
			XmlNodeList list=e.GetElementsByTagName(tag);
			if(list.Count>0)
				return list[0].InnerText;
			return "";
		}
		public XmlDocument GenDoc()
		{
			IDictionaryEnumerator i= _ips.GetEnumerator();
			XmlDocument doc =new XmlDocument();
			
			doc.LoadXml("<ClientIPs></ClientIPs>");
			XmlElement root=doc.DocumentElement;
			// Hashtable enumeration has no defined order, so the elements are not written in the
			// order the IPs were added.
			while(i.MoveNext())
			{
				ClientIP v =(ClientIP) i.Value;
				XmlElement e=doc.CreateElement("ClientIP");
				CommonFunction.AddNode(doc, e, "IP" , v.IP);
				// LastUpdate is written with ToString in the current culture and read back with
				// Convert.ToDateTime, so the file reads back correctly only under the same
				// culture.
				CommonFunction.AddNode(doc, e, "LastUpdate" , v.LastUpdate.ToString());
				
				root.AppendChild(e);
			}
			return doc;
		}
		/// <summary>
		/// Returns null when that day's file does not exist, and LoadDate then adds nothing to the
		/// collection.
		/// </summary>
		private XmlDocument LoadFile(DateTime d)
		{
			string fileName= CommonFunction.GetDateID(d);
			fileName=HttpContext.Current.Server.MapPath(UrlProvider.RootFolder+"/logs/" + fileName + ".xml");
			if(File.Exists(fileName))
			{
				
				using (StreamReader reader=new StreamReader(fileName))
				{
					XmlDocument collectionDoc =new XmlDocument();
					collectionDoc.XmlResolver=null;
					collectionDoc.Load(reader);
					reader.Close();
					return collectionDoc;
				}
			}
			return null;
		}
		public void LoadDate(DateTime d)
		{
			XmlDocument doc =LoadFile(d);
			if(doc != null)
			{
				LoadXMLDocument(doc);
			}
		}
		private void LoadXMLDocument(XmlDocument doc)
		{
			XmlNodeList ips=doc.DocumentElement.GetElementsByTagName("ClientIP");
			
			for(int i=0;i<ips.Count;i++)
			{
				XmlElement e=(XmlElement) ips[i];
				ClientIP c= new ClientIP();
				c.IP=GetValue(e,"IP");
				string last=GetValue(e,"LastUpdate");
				// A missing LastUpdate element gives an empty string, which Convert.ToDateTime
				// rejects with FormatException.
				c.LastUpdate=Convert.ToDateTime(last);

				// Hashtable.Add throws ArgumentException for an IP already in the table, for
				// example a duplicate in the file or a second LoadDate on a filled collection.
				_ips.Add(c.IP, c);
			}
		}
		public bool CollectionChange
		{
			get{	return _collectionChange;}
		}
		public int CountClient
		{
			get{return _ips.Count;}
		}

	}

	public class ClientIP
	{
		private string _ip="";
		/// <summary>
		/// The parameterless constructor also stamps the creation time; LoadXMLDocument replaces it
		/// with the time read from the file.
		/// </summary>
		private DateTime _lastupdate=DateTime.Now;
		public ClientIP()
		{
		}

		public ClientIP(string ip)
		{
			_ip=ip;
			_lastupdate=DateTime.Now;
		}

		public string IP
		{
			get{	return _ip;	}
			set{	_ip=value;	}
		}
		public DateTime LastUpdate
		{
			get{	return _lastupdate;}
			set{	_lastupdate=value;}
		}

	}
}
