/*
 * Holds a module's ID, name and description as plain get and set properties. The parameterless
 * constructor starts all three as empty strings, while the other constructor stores its arguments
 * as given, including null.
 */
namespace cylaria.Core
{
	public class ModuleInfo
    {
		#region Private fields
        
        private string _ModuleID;
        private string _Name;
        private string _Description;
        #endregion

        #region Constructors and destructor

        public ModuleInfo()
        {
            _ModuleID = "";
            _Name = "";
            _Description="";
        }
        
		/// <summary>
		/// The arguments map in order to ModuleID, Name and Description.
		/// </summary>
		public ModuleInfo(string vModuleID, string vName, string vDescription)
        {
            _ModuleID = vModuleID;
            _Name = vName;
            _Description = vDescription;
        }

        #endregion
        
		#region Public properties

        public string ModuleID
        {
            get { return _ModuleID; }
            set { _ModuleID  = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name  = value; }
        }

        public string Description
        {
            get { return _Description; }
            set { _Description  = value; }
        }
        #endregion
    }
}
