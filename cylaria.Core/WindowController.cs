/*
 * Maps WindowInfo objects to rows of the SYS_Window table using parameterized SQL run through
 * DataFactory. Insert and Update bind the same seven fields, and Update also binds ID for its
 * WHERE clause. Load selects one row by ID and hands it to Converting, which builds a WindowInfo.
 * GetLastestWindowID returns the highest ID in the table, or -1 when none is found. Each method
 * rethrows any exception raised while it runs.
 */
using System;
using System.Data;
using System.Linq;


namespace cylaria.Core
{
    /// <summary>
    /// 窗体数据操作类
    /// </summary>
    public class WindowController
    {
        #region 数据库底层操作
        /// <summary>
        /// The placeholder names here must match those bound in Insert; the ID column is not
        /// supplied by this statement.
        /// </summary>
        private const string INSERT_SYS_WINDOW = "INSERT INTO SYS_Window (DesktopID, PanelSide, ActionID, OrderIndex, Title, UseFrame, FramePath) " +
             " VALUES (@DesktopID, @PanelSide, @ActionID, @OrderIndex, @Title, @UseFrame, @FramePath)";

        private const string UPDATE_SYS_WINDOW = "UPDATE SYS_Window SET " +
         " DesktopID = @DesktopID, " +
         " PanelSide = @PanelSide, " +
         " ActionID = @ActionID, " +
         " OrderIndex = @OrderIndex, " +
         " Title = @Title, " +
         " UseFrame = @UseFrame, " +
         " FramePath = @FramePath " +
         " WHERE (ID = @ID)";

        /// <summary>
        /// Selects every column. Converting reads the columns by name, so the row must contain ID,
        /// DesktopID, PanelSide, ActionID, OrderIndex, Title, UseFrame and FramePath.
        /// </summary>
        private const string LOAD_SYS_WINDOW = "SELECT * FROM SYS_Window WHERE (ID = @ID)";
        #endregion

        #region 构造函数

        public WindowController()
        {
        }
        #endregion

        #region 公共方法集
        /// <summary>
        /// 插入记录
        /// </summary>
        public int Insert(WindowInfo win)
        {
            int ret = 0;
            try
            {
                // The array size must match the seven placeholders in INSERT_SYS_WINDOW.
                DataParameter[] parms = new DataParameter[7];
                parms[0] = new DataParameter("@DesktopID", win.DesktopID);
                parms[1] = new DataParameter("@PanelSide", win.PanelSide);
                parms[2] = new DataParameter("@ActionID", win.ActionID);
                parms[3] = new DataParameter("@OrderIndex", win.OrderIndex);
                parms[4] = new DataParameter("@Title", win.Title);
                parms[5] = new DataParameter("@UseFrame", win.UseFrame);
                parms[6] = new DataParameter("@FramePath", win.FramePath);        

                ret = DataFactory.Execute(INSERT_SYS_WINDOW, parms);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }

        /// <summary>
        /// 更新记录
        /// </summary>
        public int Update(WindowInfo win)
        {
            int ret = 0;
            try
            {
                DataParameter[] parms = new DataParameter[8];
                parms[0] = new DataParameter("@DesktopID", win.DesktopID);
                parms[1] = new DataParameter("@PanelSide", win.PanelSide);
                parms[2] = new DataParameter("@ActionID", win.ActionID);
                parms[3] = new DataParameter("@OrderIndex", win.OrderIndex);
                parms[4] = new DataParameter("@Title", win.Title);
                parms[5] = new DataParameter("@UseFrame", win.UseFrame);
                parms[6] = new DataParameter("@FramePath", win.FramePath);
                // The eighth parameter feeds the WHERE clause; if no row has that ID, nothing is
                // changed.
                parms[7] = new DataParameter("@ID", win.ID);

                ret = DataFactory.Execute(UPDATE_SYS_WINDOW, parms);                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }

        /// <summary>
        /// 数据行转换，将DataRow转换为WindowInfo
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public WindowInfo Converting(DataRow row)
        {
            WindowInfo win = null;
            try
            {
                win = new WindowInfo();
                // The direct casts need non-null values of exactly these types, so a DBNull or a
                // column of a different type throws InvalidCastException. Only UseFrame goes
                // through Convert.ToBoolean, which also accepts numeric values such as 0 or 1.
                win.ID = (int)row["ID"];
                win.DesktopID = (int)row["DesktopID"];
                win.PanelSide = (string)row["PanelSide"];
                win.ActionID = (int)row["ActionID"];
                win.OrderIndex = (int)row["OrderIndex"];
                win.Title = (string)row["Title"];
                win.UseFrame = Convert.ToBoolean(row["UseFrame"]);
                win.FramePath = (string)row["FramePath"];                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return win;
        }

        /// <summary>
        /// 装载窗体记录
        /// </summary>
        /// <param name="ID">窗体ID号</param>
        public WindowInfo Load(int ID)
        {
            WindowInfo win = null;
            try
            {
                DataParameter[] parms = new DataParameter[1];
                parms[0] = new DataParameter("@ID", ID);        

                DataTable tb = DataFactory.SelectTable(LOAD_SYS_WINDOW, parms);
                // Only the first row is used. With no matching row the method returns null, so
                // callers must check for it.
                if (tb.Rows.Count > 0) win = Converting(tb.Rows[0]);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return win;
        }

        /// <summary>
        /// 获取最新的Window编号
        /// </summary>
        /// <returns></returns>
        public int GetLastestWindowID()
        {
            try
            {
                string cmdText = "select max(id) from sys_window";
                object o = DataFactory.ExecuteScalar(cmdText);
                // An empty table makes MAX return NULL; both null and DBNull fall through to -1.
                // For example, IDs 3, 7 and 9 give 9.
                if (o != null && o != DBNull.Value) return Convert.ToInt32(o);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return -1;
        }
        #endregion
    }
}
