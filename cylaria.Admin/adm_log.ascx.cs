/*
 * Builds a per-day activity report for a date range picked with two calendars and renders it
 * through an XSL file on Run. GenList loads the users registered in the range with one query. It
 * then walks from the start date to the end date one day at a time, counting that day's
 * registrations in memory with CountRegister and that day's clients through
 * ClientCollection.LoadDate. Each day becomes a log element with date, users and regs children,
 * and every second day is flagged odd for alternating rows.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using cylaria.Core;
using cylaria.Authentication;

namespace cylaria.Admin
{
	public class adm_log : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Calendar cldFrom;
		protected System.Web.UI.WebControls.Calendar cldTo;
		protected System.Web.UI.WebControls.Button btnRun;
		protected System.Web.UI.WebControls.Xml xml;

		protected override void OnInit(EventArgs e)
		{			
			this.btnRun.Click +=new EventHandler(btnRun_Click);
			this.Load += new EventHandler(this.adm_log_Load);
		
			base.OnInit(e);
		}

        /// <summary>
        /// Scans every row and compares only year, month and day, so the time of day is ignored.
        /// The table must have a registeddate column.
        /// </summary>
        private int CountRegister(DateTime d,DataTable dt)
        {
            int count = 0;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DateTime mdDate = Convert.ToDateTime(dt.Rows[i]["registeddate"]);
                if (mdDate.Year == d.Year && mdDate.Month == d.Month && mdDate.Day == d.Day)
                {
				    count++;
			    }
            }
            return count;
        }

        private DataTable LoadRegisters(DateTime from,DateTime to)
        {
            // The bounds cover the whole of both days, from midnight on the start date to 23:59 on
            // the end date.
            string sFromDate = from.Year.ToString() + "-" + from.Month.ToString() + "-" + from.Day + " 0:0" ;
            string sToDate = to.Year.ToString() + "-" + to.Month.ToString() + "-" + to.Day + " 23:59";
            string mSQL = "select username, registeddate from usr_users where (registeddate >= '" + sFromDate + "') and (registeddate <= '" + sToDate + "')";
            DataTable dt = DataFactory.SelectTable(mSQL);
            return dt;
        }

        private XmlDocument GenList()
        {
            DateTime fromdate = cldFrom.SelectedDate;
            DateTime todate   = cldTo.SelectedDate;
            // A reversed range returns null instead of building an empty report.
            if (fromdate > todate) return null;

            DataTable dt = this.LoadRegisters(fromdate,todate);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<logs></logs>");
            XmlElement root = doc.DocumentElement;
            bool odd = false;
            // The loop includes both end dates. A three-day range gives differences 2, 1 and 0, so
            // it produces three log elements.
            while (todate.Subtract(fromdate).Days >= 0 )
            {
                ClientCollection items = new ClientCollection();
                items.LoadDate(fromdate);
                int count = this.CountRegister(fromdate,dt);
                XmlElement nodelog = doc.CreateElement("log");
                CommonFunction.AddNode(doc,nodelog,"date",fromdate.ToString("dd-MM"));
                CommonFunction.AddNode(doc,nodelog,"users",items.CountClient.ToString());
                CommonFunction.AddNode(doc,nodelog,"regs",count.ToString());
                if (odd) CommonFunction.AddNode(doc,nodelog,"odd","true");
                root.AppendChild(nodelog);
                fromdate = fromdate.AddDays(1);
                odd = (odd ? false : true);
            }
            return doc;
        }

		private void btnRun_Click(object sender, EventArgs e)
		{
			try
			{
                XmlDocument doc = GenList();				
				string xslpath = UrlProvider.RootFolder + "/portal/admin/adm_log.xsl";
				CommonFunction.XMLTransform(this.xml, xslpath, doc);
			}
			catch (Exception ex)
			{
				Response.Write(ex.Message);
			}
		}		

        private void adm_log_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                cldFrom.SelectedDate = System.DateTime.Now;
                cldTo.SelectedDate = System.DateTime.Now;
            }
        }
	}
}
