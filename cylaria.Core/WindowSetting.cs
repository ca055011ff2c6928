using System;
using System.Web;

namespace cylaria.Core
{
	/// <summary>
	/// Summary description for WindowSetting. 
	/// </summary>
	public class WindowSetting : System.Web.UI.UserControl
	{
		private int _windowID=0;
		private System.Collections.Hashtable settings=null;

		/// <summary>
		/// InitializeComponent attaches the Load handler during Init, so it is in place before the
		/// control's Load fires.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.WindowSetting_Load);
		}

		private void WindowSetting_Load(object sender, System.EventArgs e)
		{
		}
		public int WindowID
		{
			get{	return _windowID;	}
			set{	_windowID=value;	}
		}

		public string WindowDesktopUrl()
		{
			string deskName=PortalUtils.GetDesktopNameByWindowID(WindowID);

			return UrlProvider.DesktopUrl(deskName);
		}

		/// <summary>
		/// Settings load once per control instance and are then served from the Hashtable. A
		/// missing name yields an empty string, not null.
		/// </summary>
		public string GetSetting(string name)
		{
			if(settings==null)
				settings=SettingController.GetSettingHashTable(_windowID);
			if(settings.ContainsKey(name))
				return settings[name].ToString();
			else
				return "";

		}
		/// <summary>
		/// The shared cache entry is dropped after saving so later loads reread the store. The
		/// Hashtable already loaded in this instance keeps the old value.
		/// </summary>
		public void SaveSetting(string name, string val)
		{
			SettingController.SaveSetting(name,_windowID, val);
			string cacheKey=SettingController.GetCacheKey(_windowID);
			DataCache.RemoveCache(cacheKey);
		}


		//module set
		public string ModuleID
		{
			// The module ID is cached per window under "ModID_" plus the window ID; for example,
			// window 7 uses "ModID_7". An empty result is cached too.
			get {
				string cacheKey="ModID_"+ WindowID.ToString();
				object cache=DataCache.GetCache(cacheKey);
				if(cache!=null) return cache.ToString();

				string v= PortalUtils.GetModuleIDByWindowID(WindowID); 
				DataCache.SetCache(cacheKey, v);
				return v;
			}

		}

		/// <summary>
		/// The cache key holds the module ID, so modules sharing a key keep their own values.
		/// </summary>
		public string GetModuleSetting(string key)
		{
			string moduleid=ModuleID;
			// First try to load from Cache
			string cacheKey=ModSettingController.GetCacheKey(moduleid, key);
			object cache=DataCache.GetCache(cacheKey);
			if(cache!=null) return cache.ToString();

			ModSettingController controller= new ModSettingController();
			string v=controller.Load(moduleid, key);
			DataCache.SetCache(cacheKey, v);
			
			return v;
		}
		/// <summary>
		/// Saves under the current module, then drops the cached value so the next GetModuleSetting
		/// reloads it.
		/// </summary>
		public void  SaveModuleSetting(string key, string val)
		{
			string id=ModuleID;
			ModSettingController controller= new ModSettingController();
			controller.Save(id, key, val);
			
			string cacheKey=ModSettingController.GetCacheKey(id, key);
			DataCache.RemoveCache(cacheKey);
		}
	}
}
