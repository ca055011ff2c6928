/*
 * Runs DataFactory and DataTransaction against a SQL Server-compatible process from
 * stubs/SqlServer, which SqlServerFixture starts once for the class with its own data file and
 * loads with the portal's setup script. DataFactory takes its connection string and platform from
 * HttpContext.Current's Application, so the fixture's Use must run before any call, and each
 * test's constructor runs it again. Tests share one database and add rows under their own site
 * names or keywords, so their checks filter by those values.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Web;
using cylaria.Core;
using Xunit;

namespace cylaria.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in (stubs/SqlServer) on a free port with a data file of its own, runs the
    /// portal's schema script the way setup does, and stops it.
    /// </summary>
    public class SqlServerFixture : IDisposable
    {
        /// <summary>
        /// A new folder per fixture, so runs never share a data file; Dispose deletes it.
        /// </summary>
        private readonly string dataDir = Path.Combine(Path.GetTempPath(), "sqlserver-test-" + Guid.NewGuid().ToString("N"));
        private readonly string connectionString;
        private readonly Process process;

        public SqlServerFixture()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "cylaria.sln"))) root = Path.GetDirectoryName(root);
            Directory.CreateDirectory(dataDir);
            int port = SiteFixture.FreePort();
            string exe = Path.Combine(root, "stubs/SqlServer/bin/Debug/net48/SqlServer.exe");
            // The server takes its port and data file as arguments and runs under mono; its output
            // is redirected so the next line can wait for it.
            process = Process.Start(new ProcessStartInfo("mono", exe + " " + port + " " + Path.Combine(dataDir, "portal.db"))
                { UseShellExecute = false, RedirectStandardOutput = true });
            // ReadLine blocks until that first line, so the script is not sent before the server
            // accepts connections.
            process.StandardOutput.ReadLine();   // it says so once it listens
            // Host and port are joined with a comma, as SQL Server connection strings expect.
            connectionString = "Data Source=127.0.0.1," + port + ";User ID=sa;Password=sa;Initial Catalog=portal";
            Use();
            string script = File.ReadAllText(Path.Combine(root, "web/setup/alvibex_setup11.sql"));
            // Line breaks and tabs become spaces and each GO becomes a semicolon, so the whole
            // script runs as one Execute.
            DataFactory.Execute(script.Replace("\r", " ").Replace("\n", " ").Replace("\t", " ").Replace("GO", ";"));
        }

        /// <summary>DataFactory reads the connection string and platform from the current request's Application.</summary>
        public void Use()
        {
            // A new context on each call, so a Current left null or changed by other code is
            // replaced.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
            HttpContext.Current.Application["ConnectionString"] = connectionString;
            HttpContext.Current.Application["db_platform"] = "sql";
        }

        public void Dispose()
        {
            // Waiting for the exit before deleting lets the process release its data file.
            process.Kill();
            process.WaitForExit();
            Directory.Delete(dataDir, true);
        }
    }

    public class DataFactoryTests : IClassFixture<SqlServerFixture>
    {
        public DataFactoryTests(SqlServerFixture db)
        {
            db.Use();
        }

        private static int AddDesktop(string site, string name, int order)
        {
            // Gives the rows affected; order 1 makes the desktop its site's home, and any other
            // order does not.
            return DataFactory.Execute("INSERT INTO SYS_Desktop (DesktopName, SiteName, Title, Description, IsHome, DesktopPath, OrderIndex) "
                + "VALUES (@DesktopName, @SiteName, @Title, @Description, @IsHome, @DesktopPath, @OrderIndex)", new[] {
                new DataParameter("@DesktopName", name), new DataParameter("@SiteName", site), new DataParameter("@Title", name),
                new DataParameter("@Description", ""), new DataParameter("@IsHome", order == 1),
                new DataParameter("@DesktopPath", ""), new DataParameter("@OrderIndex", order) });
        }

        [Fact]
        public void InsertUpdateDeleteCountRowsAndSelectGivesSqlServerTypes()
        {
            Assert.Equal(1, AddDesktop("crud.test", "Home", 1));
            Assert.Equal(1, AddDesktop("crud.test", "News", 2));
            // Both rows of the site match, so 2 rows are counted.
            Assert.Equal(2, DataFactory.Execute("UPDATE SYS_Desktop SET Title = @Title WHERE SiteName = @SiteName",
                new[] { new DataParameter("@Title", "Renamed"), new DataParameter("@SiteName", "crud.test") }));
            // Ordering by OrderIndex puts the desktop added with order 1 first, which is why row 0
            // is the home desktop.
            DataTable table = DataFactory.SelectTable("SELECT * FROM SYS_Desktop WHERE SiteName = @SiteName ORDER BY OrderIndex",
                new DataParameter("@SiteName", "crud.test"));
            DesktopInfo home = DesktopController.Converting(table.Rows[0]);   // its direct casts hold
            Assert.Equal("Renamed", home.Title);
            Assert.True(home.IsHome);
            Assert.Equal(1, DataFactory.Execute("DELETE FROM SYS_Desktop WHERE (ID = @ID)", new DataParameter("@ID", home.ID)));
            // The cast needs Count(*) to come back as an int; one of the two rows is left.
            Assert.Equal(1, (int)DataFactory.ExecuteScalar("SELECT Count(*) FROM SYS_Desktop WHERE SiteName = 'crud.test'"));
        }

        [Fact]
        public void DatesNTextAndNullsComeBackTyped()
        {
            // Whole seconds, so the value read back can equal it exactly.
            DateTime registered = new DateTime(2024, 1, 5, 13, 14, 15);
            DataFactory.Execute("INSERT INTO USR_Users (UserName, Password, IsSuperAdmin, RegistedDate) VALUES (@UserName, @Password, @IsSuperAdmin, @RegistedDate)",
                new[] { new DataParameter("@UserName", "typed"), new DataParameter("@Password", "p"),
                    new DataParameter("@IsSuperAdmin", false), new DataParameter("@RegistedDate", registered) });
            DataRow row = DataFactory.SelectTable("SELECT * FROM USR_Users WHERE UserName = @UserName", new DataParameter("@UserName", "typed")).Rows[0];
            Assert.Equal(registered, (DateTime)row["RegistedDate"]);
            Assert.False((bool)row["IsSuperAdmin"]);
            // A column left out of the insert comes back as DBNull.Value, not null.
            Assert.Equal(DBNull.Value, row["Email"]);

            DataFactory.Execute("INSERT INTO DocumentHtml (WindowID, Content, CacheTime) VALUES (@WindowID, @Content, @CacheTime)",
                new[] { new DataParameter("@WindowID", 99), new DataParameter("@Content", new string('x', 5000)) { NText = true },
                    new DataParameter("@CacheTime", 60) });
            Assert.Equal(5000, ((string)DataFactory.ExecuteScalar("SELECT Content FROM DocumentHtml WHERE WindowID = 99")).Length);
        }

        [Fact]
        public void LoadPageReturnsTheRowsOfThePage()
        {
            for (int i = 1; i <= 5; i++) AddDesktop("paged.test", "D" + i, i);
            // With both numbers 2 this is the second page of two rows: the first two of D1 to D5
            // are skipped, giving D3 and D4.
            DataTable page = DataFactory.LoadPage("SELECT * FROM SYS_Desktop WHERE SiteName = 'paged.test' ORDER BY OrderIndex", 2, 2);
            Assert.Equal(new[] { "D3", "D4" }, page.Rows.Cast<DataRow>().Select(r => (string)r["DesktopName"]));
        }

        [Fact]
        public void CommitKeepsWithItsIdentityAndRollbackLeavesNothing()
        {
            const string insert = "INSERT INTO SYS_Domain (Keyword, ModuleID, Name, Description) VALUES (@Keyword, 'm', 'n', 'd')";
            DataTransaction trans = new DataTransaction();
            trans.BeginTransaction();
            trans.Execute(insert, new DataParameter("@Keyword", "kept"));
            // Read inside the transaction, after the insert, so it gives the ID of the row just
            // added.
            int id = PortalUtils.GetNextIdentity(trans);
            trans.Commit();
            Assert.Equal(id, (int)DataFactory.ExecuteScalar("SELECT ID FROM SYS_Domain WHERE Keyword = 'kept'"));

            trans = new DataTransaction();
            trans.BeginTransaction();
            trans.Execute(insert, new DataParameter("@Keyword", "gone"));
            // The uncommitted row is visible to a query run through the same transaction.
            Assert.Equal(1, trans.Select("SELECT * FROM SYS_Domain WHERE Keyword = 'gone'").Rows.Count);
            trans.Rollback();
            // ExecuteScalar gives null when the query returns no row.
            Assert.Null(DataFactory.ExecuteScalar("SELECT ID FROM SYS_Domain WHERE Keyword = 'gone'"));
        }

        [Fact]
        public void BadStatementThrowsSqlExceptionWithItsMessage()
        {
            SqlException e = Assert.Throws<SqlException>(() => DataFactory.SelectTable("SELECT * FROM NoSuchTable"));
            // The exception carries the server's own message text.
            Assert.Contains("no such table: NoSuchTable", e.Message);
        }
    }
}
