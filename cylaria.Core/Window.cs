/*
 * Base class for user controls shown as windows on a portal desktop. It carries placement data
 * that the host sets: desktop, panel, action, control path, domain and title. Its window ID falls
 * back to the "ID" query-string value. ShowAdminMenu builds an XML list of admin links through
 * GenXML and CreateMenuXML, transforms it with an XSL file and inserts the result among the
 * control's children. GetSetting reads per-window settings and caches them per instance, while
 * ModuleID and GetModuleSetting read module data and cache it in DataCache.
 */
using System;
using System.Configuration;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Xml;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace cylaria.Core
{
    /// <summary>
    /// 所有资源窗体继承类
    /// </summary>
    public abstract class Window : System.Web.UI.UserControl
    {
        private string title = "";
        private int _windowID = 0;
        private string _DesktopID = "";
        private string _Panel = "";
        private int _ActionID = 0;
        private string _ControlPath = "";
        private string _Domain = "";
        private string _Action = "";

        #region 配置属性集
        /// <summary>
        /// Filled on the first GetSetting call and then reused for the life of this instance, so
        /// later changes to the stored settings are not seen by it.
        /// </summary>
        private Hashtable settings = null;
        #endregion
        
        #region 构造函数
        public Window()
        {
        }
        #endregion

        #region 页面事件
        protected override void OnInit(EventArgs e)
        {
            this.Load += new EventHandler(Window_Load);
            base.OnInit(e);
        }

        private void Window_Load(object sender, EventArgs e)
        {

        }
        #endregion

        #region 公共属性集

        /// <summary>
        /// 窗体编号
        /// </summary>
        public int WindowID
        {
            get
            {
                // Zero counts as unset, so the query string is read again on every access until it
                // yields a non-zero value. Convert.ToInt32 gives 0 for a missing (null) parameter
                // and throws FormatException for non-numeric text.
                if (_windowID == 0) _windowID = System.Convert.ToInt32(Request.QueryString["ID"]);
                return _windowID;
            }
            set { _windowID = value; }
        }

        /// <summary>
        /// 窗体所在桌面编号
        /// </summary>
        public string DesktopID
        {
            get { return _DesktopID; }
            set { _DesktopID = value; }
        }

        /// <summary>
        /// 窗体所在的侧面（左／右）
        /// </summary>
        public string Panel
        {
            get { return _Panel; }
            set { _Panel = value; }
        }

        /// <summary>
        /// 窗体动作编号
        /// </summary>
        public int ActionID
        {
            get { return _ActionID; }
            set { _ActionID = value; }
        }

        /// <summary>
        /// 窗体控制路径
        /// </summary>
        public string ControlPath
        {
            get { return _ControlPath; }
            set { _ControlPath = value; }
        }

        /// <summary>
        /// 窗体所在应用程序的域名
        /// </summary>
        public string Domain
        {
            get { return _Domain; }
            set { _Domain = value; }
        }

        /// <summary>
        /// 窗体的动作
        /// </summary>
        public string Action
        {
            get { return _Action; }
            set { _Action = value; }
        }

        /// <summary>
        /// 标题属性
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }
        #endregion

        #region 公共方法集

        /// <summary>
        /// 用动作编号获取其所在应用程序的域名
        /// </summary>
        /// <param name="actionID">动作编号</param>
        /// <returns>应用程序域名关键词</returns>
        public string GetDomainKeyword(int actionID)
        {
            string cmdText = "SELECT SYS_Domain.Keyword  " +
                "FROM SYS_Action INNER JOIN " +
                " SYS_Domain ON SYS_Action.DomainID = SYS_Domain.ID " +
                "WHERE  SYS_Action.ID=@ActionID";

            DataParameter dp = new DataParameter("@ActionID", actionID);
            object val = DataFactory.ExecuteScalar(cmdText, dp);
            // When no row matches, the null scalar becomes an empty string rather than a null
            // return.
            if (val != null) return val.ToString();
            else return "";

        }
        #endregion

        #region 菜单相关
        /// <summary>
        /// 显示管理菜单
        /// </summary>    
        public void ShowAdminMenu()
        {
            // The confirm-then-navigate script is registered once per page under the key
            // delete_window, so several windows on one page share a single copy; the Delete menu
            // item calls it.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("delete_window"))
            {
                string jsfun = @"
<script language='javascript'>
    function to_delete_url(url)
    {
        if(confirm('do you really want to delete?'))
            window.location.href=url;
    }
</script>";
                Page.ClientScript.RegisterClientScriptBlock(typeof(string), "delete_window", jsfun);
            }

            System.Web.UI.WebControls.Xml XML1 = new System.Web.UI.WebControls.Xml();
            XmlDocument doc = GenXML();

            //Transform
            CommonFunction.XMLTransform(XML1, this.ResolveUrl("~/portal/controls/vsmenu.xsl"), doc);

            // Inserting at index 0 puts the menu before the window's own content. If that
            // insertion throws, the message is kept only in a local variable and the menu is
            // appended at the end instead.
            try
            {
                this.Controls.AddAt(0, XML1);
            }
            catch (Exception e)
            {
                string strIns = e.Message;
                this.Controls.Add(XML1);
            }
        }

        private void CreateMenuXML(XmlDocument doc, string text, string url, string imgurl)
        {
            // Each item becomes a Menu element with text, url and imgurl children appended to the
            // document root, so the root must already be loaded, as GenXML does first.
            XmlElement nd = doc.CreateElement("Menu");
            CommonFunction.AddNode(doc, nd, "text", text);
            CommonFunction.AddNode(doc, nd, "url", url);
            CommonFunction.AddNode(doc, nd, "imgurl", imgurl);
            doc.DocumentElement.AppendChild(nd);
        }

        private XmlDocument GenXML()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<ActionMenu></ActionMenu>");

            XmlElement root = doc.DocumentElement;
            // Items enter the document in this order: MenuID, Setting, Properties, Move Up, Move
            // Down, one move target per panel, Copy, then Delete.
            CommonFunction.AddNode(doc, root, "MenuID", WindowID.ToString());
            CreateMenuXML(doc, "Setting", SettingUrl, this.ResolveUrl("~/images/setting.gif"));
            CreateMenuXML(doc, "Properties", UrlProvider.AdminUrl("module", "window", WindowID.ToString()), this.ResolveUrl("~/images/edit.gif"));
            CreateMenuXML(doc, "Move Up", UrlProvider.AdminUrl("module", "windowmove", WindowID.ToString(), "up"), this.ResolveUrl("~/images/icon-up.gif"));
            CreateMenuXML(doc, "Move Down", UrlProvider.AdminUrl("module", "windowmove", WindowID.ToString(), "down"), this.ResolveUrl("~/images/icon-down.gif"));
            if (PortalUtils.Panels != null)
            {
                // Adds one item per entry in PortalUtils.Panels, passing the panel's ID as the
                // move target; for example, panels Left and Right give the items "To Left" and "To
                // Right".
                for (int i = 0; i < PortalUtils.Panels.Count; i++)
                {
                    Control panel = (Control)PortalUtils.Panels[i];
                    CreateMenuXML(doc, "To " + panel.ID, UrlProvider.AdminUrl("module", "windowmove", WindowID.ToString(), panel.ID), this.ResolveUrl("~/images/menu.gif"));
                }
            }

            // Delete is wrapped in a javascript: URL calling to_delete_url, so the browser asks
            // for confirmation before going to the delete link.
            string delete_url = "javascript:to_delete_url('" + UrlProvider.AdminUrl("module", "windowmove", WindowID.ToString(), "delete") + "');";
            CreateMenuXML(doc, "Copy", UrlProvider.AdminUrl("module", "windowmove", WindowID.ToString(), "copy"), this.ResolveUrl("~/images/copy.gif"));
            CreateMenuXML(doc, "Delete", delete_url, this.ResolveUrl("~/images/delete.gif"));

            return doc;
        }
        #endregion

        #region 配置属性集方法
        /// <summary>
        /// 访问配置属性集的地址
        /// </summary>
        public string SettingUrl
        {
            get
            {
                // Built from WindowID and ActionID; ActionID stays 0 unless the host set it.
                return UrlProvider.AdminUrl("module", "windowsetting", WindowID.ToString(), ActionID.ToString());
            }
        }
        
        /// <summary>
        /// 获取窗体配置属性集中的值
        /// </summary>
        /// <param name="name">属性名称</param>
        public string GetSetting(string name)
        {
            // Settings load once per instance, for WindowID (read from the query string when unset).
            if (settings == null) settings = SettingController.GetSettingHashTable(WindowID);
            // A name not present in the table yields an empty string rather than null.
            if (settings.ContainsKey(name)) return settings[name].ToString();
            else return "";
        }
        #endregion

        #region 模块配置属性方法

        public string ModuleID
        {
            get
            {
                // The key embeds the window ID, for example ModID_12, so later reads for window 12
                // come from DataCache instead of a lookup.
                string key = "ModID_" + WindowID.ToString();
                object o = DataCache.GetCache(key);
                if (o != null) return o.ToString();

                // On a cache miss, the module ID is looked up by window ID and stored before being
                // returned.
                string mid = PortalUtils.GetModuleIDByWindowID(WindowID);
                DataCache.SetCache(key, mid);
                return mid;
            }
        }

        public string GetModuleSetting(string key)
        {
            // Resolving ModuleID first may itself do a lookup when its own cache entry is missing.
            string moduleid = ModuleID;

            // The cache key holds the module ID, so modules sharing a key name keep their own values.
            string cachekey = ModSettingController.GetCacheKey(moduleid, key);
            object val = DataCache.GetCache(cachekey);
            if (val != null) return val.ToString();

            // On a miss, the value is loaded from ModSettingController and cached under the same
            // key, so later calls skip the load.
            ModSettingController ms = new ModSettingController();
            string ret = ms.Load(moduleid, key);
            DataCache.SetCache(cachekey, ret);
            return ret;
        }

        #endregion
    }
}
