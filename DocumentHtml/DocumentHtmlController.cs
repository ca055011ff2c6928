/*
 * Reads and writes the DocumentHtml table, which holds one row per WindowID. All SQL is
 * parameterised through DataParameter and run by DataFactory. Save acts as an upsert: it counts
 * matching rows, then updates or inserts. LoadContent never returns null, because a missing row
 * yields a default object.
 */
namespace DocumentHtml
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using cylaria.Core;

	public class DocumentHtmlController
	{
		public DocumentHtmlController()
		{
		}

		private void Insert( DocumentHtmlInfo doc)
		{
			string sqlString ="INSERT INTO DocumentHtml (WindowID, Content, CacheTime) VALUES (@WindowID, @Content, @CacheTime)";
			// All three columns are written. WindowID is the key that CheckExist, Update and
			// Delete match on.
			DataParameter [] pars= new DataParameter[3];
			pars[0] = new DataParameter("@WindowID",doc.WindowID);
			pars[1] = new DataParameter("@Content",doc.Content);
			pars[2] = new DataParameter("@CacheTime",doc.CacheTime);

			DataFactory.Execute(sqlString,pars);
		}
		
		private void  Update( DocumentHtmlInfo doc)
		{
			string sqlString ="UPDATE DocumentHtml SET Content = @Content, CacheTime=@CacheTime WHERE WindowID=@WindowID";
			DataParameter [] pars= new DataParameter[3];
			pars[0] = new DataParameter("@Content",doc.Content);
			pars[1] = new DataParameter("@CacheTime",doc.CacheTime);
			pars[2] = new DataParameter("@WindowID",doc.WindowID);

			DataFactory.Execute(sqlString,pars);
		}

		/// <summary>
		/// A null scalar and a count of zero both mean that no row exists.
		/// </summary>
		private bool CheckExist(int windowID)
		{
			string sqlString="SELECT Count(WindowID) FROM  DocumentHtml WHERE WindowID=@WindowID";
			DataParameter pars = new DataParameter("@WindowID",windowID);

			object objRet = DataFactory.ExecuteScalar(sqlString,pars);
			if(objRet!=null)
				if(Convert.ToInt32(objRet)>0) return true;

			return false;
		}

		public void Save( DocumentHtmlInfo doc)
		{
			if(CheckExist(doc.WindowID))
				Update(doc);
			else Insert(doc);
		}
		

		public void Delete(int windowID)
		{
			string sqlString="DELETE FROM  DocumentHtml WHERE WindowID=@WindowID";
			DataParameter pars = new DataParameter("@WindowID",windowID);

			DataFactory.Execute(sqlString,pars);
		}
				

		/// <summary>
		/// If several rows match, only the first one is read.
		/// </summary>
		public  DocumentHtmlInfo LoadContent(int windowID)
		{
			string sqlString="SELECT * FROM  DocumentHtml WHERE WindowID=@WindowID";
			DataParameter pars = new DataParameter("@WindowID",windowID);

			System.Data.DataTable dt = DataFactory.SelectTable(sqlString,pars);
		
			if(dt.Rows.Count>0)
			{
				DocumentHtmlInfo doc = new DocumentHtmlInfo();
				doc.CacheTime = Convert.ToInt32(dt.Rows[0]["CacheTime"]);
				doc.Content = dt.Rows[0]["Content"].ToString();			
				return doc;
			}
			else
			{
				DocumentHtmlInfo doc = new DocumentHtmlInfo();
				doc.WindowID = windowID;
				// 720 * 60 = 43200, the same value as the edit page's "a month" link. Content
				// stays the empty string set by DocumentHtmlInfo.
				doc.CacheTime = 720 * 60;
				return doc;
			}
		}
		
	
		
	}
}
