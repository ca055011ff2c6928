using System;
using System.Xml;
using System.Web;
namespace cylaria.Core
{
	/// <summary>
	/// Summary description for LogWriter.
	/// </summary>
	public class LogWriter
	{
		private const string TodayLog="TODAYLOG";
		private ClientCollection _clients=new ClientCollection();
		private DateTime _thedate=DateTime.Now;
		public LogWriter(DateTime d)
		{
			_thedate=d;
		}

		public LogWriter()
		{
		}

		/// <summary>
		/// One shared writer per day, cached with a one-day sliding expiry. The cache key uses today's date, so the
		/// first call on a new day starts a new writer filled from that day's file.
		/// </summary>
		public static LogWriter Load()
		{
			string cacheKey=TodayLog + CommonFunction.GetDateID(DateTime.Now);
			object cache=DataCache.GetCache(cacheKey);
			if (cache!=null)
				return (LogWriter) cache;
			else 
			{
				LogWriter w=new LogWriter();
				w.Clients.LoadDate(w.TheDate);
				DataCache.SetCache(cacheKey, w, DataCache.MINUTES_OF_DAY);
				return w;
			}

		}

		/// <summary>
		/// The file is rewritten only when the IP is new, so repeat visits cause no disk writes.
		/// </summary>
		public void CheckIP(string ip)
		{
			_clients.Add(ip);
			if(_clients.CollectionChange)
			{
				XmlDocument collectionDoc=_clients.GenDoc();
				WriteToFile(collectionDoc);
			}
		}
		
		public void SaveToFile()
		{
			XmlDocument collectionDoc=_clients.GenDoc();
			WriteToFile(collectionDoc);
		}

		/// <summary>
		/// The path is virtual; CommonFunction.WriteXML maps it with Server.MapPath, as LoadFile does.
		/// </summary>
		private void WriteToFile(XmlDocument doc)
		{
			string filePath=CommonFunction.GetDateID(TheDate);
					
			filePath=UrlProvider.RootFolder+"/logs/" + filePath + ".xml";
			
			CommonFunction.WriteXML(filePath, doc);
		}

		public ClientCollection Clients
		{
			get{	return _clients;}
		}

		public DateTime TheDate
		{
			get{	return _thedate;}
			set{	_thedate=value;}
		}
	}
}
