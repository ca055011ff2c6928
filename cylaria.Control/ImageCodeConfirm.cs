/*
 * Answers a first request with a JPEG verification image. It takes the first four characters of a
 * new GUID, upper-cased, and stores them in session under CODECONFIRM. It draws them in bold
 * crimson 18-point Arial at (20, 10) on a 200 by 60 bitmap and streams that bitmap as the whole
 * response. Postbacks produce nothing.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using cylaria.Core;

namespace cylaria.Control
{
    public class ImageCodeConfirm : System.Web.UI.Page
    {
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                try
                {
                    string code = CommonFunction.GetGuid().Substring(0, 4).ToUpper();
                    // The session value is written before any drawing, so the code is stored even
                    // if image creation later fails.
                    Session["CODECONFIRM"] = code;

                    int imageWidth = 200;
                    int imageHeight = 60;

                    Random newRandom = new Random();
                    int angle = newRandom.Next(4) + 2;

                    string strPath = UrlProvider.RootFolder + "/images/ozbg.jpg";
                    string filename = Server.MapPath(strPath);
                    // The file is resolved under the application root folder; if it is missing,
                    // this throws and the catch writes the message instead of an image.
                    System.Drawing.Image image = System.Drawing.Image.FromFile(filename);

                    System.Drawing.Bitmap newImage = new System.Drawing.Bitmap(imageWidth, imageHeight);
                    System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(newImage);
                    System.Drawing.RectangleF rect = new System.Drawing.RectangleF(0, 0, imageWidth, imageHeight);
                    System.Drawing.Font myFont = new System.Drawing.Font("Arial", 18, System.Drawing.FontStyle.Bold);
                    System.Drawing.PointF myPoint = new System.Drawing.PointF(20, 10);
                    g.DrawString(code, myFont, System.Drawing.Brushes.Crimson, myPoint);

                    myFont.Dispose();
                    myFont = new System.Drawing.Font("Arial", 10);

                    // Clear drops any buffered output so the JPEG bytes are the only body, and End
                    // after Flush stops the page so no markup follows the image.
                    Response.ContentType = "image/jpeg";
                    Response.Clear();
                    newImage.Save(Response.OutputStream, System.Drawing.Imaging.ImageFormat.Jpeg);

                    newImage.Dispose();
                    image.Dispose();
                    g.Dispose();
                    myFont.Dispose();
                    Response.Flush();
                    Response.End();

                }
                catch (Exception ex)
                {
                    // On error the client receives the message text instead of image data.
                    Response.Write(ex.Message);
                }
            }
        }

        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
