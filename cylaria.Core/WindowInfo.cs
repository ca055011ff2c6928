/*
 * Holds one window's fields as plain get and set properties over private fields, with no checks or
 * other logic. A new instance starts with ID, DesktopID, ActionID and OrderIndex at 0, PanelSide,
 * Title and FramePath empty, and UseFrame false.
 */
namespace cylaria.Core
{
    public class WindowInfo
    {
        #region Private fields

        private int _ID = 0;
        private int _DesktopID=0;
        private string _PanelSide = "";
        private int _ActionID=0;
        private int _OrderIndex=0;
        private string _Title = "";
        private bool _UseFrame = false;
        private string _FramePath="";
        
        #endregion

        #region Constructors and destructor

        public WindowInfo()
        {
        }

        #endregion

        #region Public properties

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public int DesktopID
        {
            get { return _DesktopID; }
            set { _DesktopID = value; }
        }

        public string PanelSide
        {
            get { return _PanelSide; }
            set { _PanelSide = value; }
        }

        public int ActionID
        {
            get { return _ActionID; }
            set { _ActionID = value; }
        }

        public int OrderIndex
        {
            get { return _OrderIndex; }
            set { _OrderIndex = value; }
        }

        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        /// <summary>
        /// UseFrame and FramePath are independent, so setting one does not change the other.
        /// </summary>
        public bool UseFrame
        {
            get { return _UseFrame; }
            set { _UseFrame = value; }
        }

        public string FramePath
        {
            get { return _FramePath; }
            set { _FramePath = value; }
        }

        #endregion
    }
}
