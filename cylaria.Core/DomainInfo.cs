/*
 * Holds one domain's ID, Keyword, ModuleID, Name and Description, each a plain get and set over a
 * field. A new instance has ID 0 and empty strings until DomainController.Converting fills the
 * fields from a SYS_Domain row.
 */
namespace cylaria.Core
{
    #region DomainInfo class

    public class DomainInfo
    {

        #region Private fields

        private int _ID = 0;
        private string _Keyword = "";
        private string _ModuleID = "";
        private string _Name = "";
        private string _Description = "";
        #endregion

        #region Constructors and destructor

        public DomainInfo()
        {
        }


        #endregion

        #region Public properties

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string Keyword
        {
            get { return _Keyword; }
            set { _Keyword = value; }
        }

        /// <summary>
        /// Kept as a string; DomainController binds it and reads it without conversion.
        /// </summary>
        public string ModuleID
        {
            get { return _ModuleID; }
            set { _ModuleID = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        #endregion
    }
    #endregion
}
