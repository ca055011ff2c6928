/*
 * Holds one SYS_Action row as plain properties, filled by ActionController.Converting and read by
 * its Insert and Update methods.
 */
namespace cylaria.Core
{
	/// <summary>
	/// Summary description for __ClassName.
	/// </summary>
	public class ActionInfo
	{
		#region Private Class Declare
		private int _ID;
		private string _Keyword;
		private int _DomainID;		
		private string _ControlPath;
		private string _SettingPath;
		private bool _IsView;
		
		#endregion
		#region Constructor Default
		/// <summary>
		/// SettingPath is not set here, so it stays null and IsView stays false until they are
		/// assigned.
		/// </summary>
		public ActionInfo()
		{
			_ID=0;
			_Keyword="";
			_DomainID=0;
			_ControlPath="";
		}
		#endregion

		#region Property

		public int ID
		{
			get{	return _ID;	}
			set{	_ID=value;	}
		}
		public string Keyword
		{
			get{	return _Keyword;	}
			set{	_Keyword=value;	}
		}
		public int DomainID
		{
			get{	return _DomainID;	}
			set{	_DomainID=value;	}
		}
		public string ControlPath
		{
			get{	return _ControlPath;	}
			set{	_ControlPath=value;	}
		}
		public string SettingPath
		{
			get{	return _SettingPath;	}
			set{	_SettingPath=value;	}
		}
		public bool IsView
		{
			get{return _IsView;}
			set{_IsView=value;}
		}
		#endregion
	}
}
