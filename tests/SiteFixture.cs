using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace cylaria.Tests
{
    /// <summary>
    /// Starts the site with the README's start script, on free ports and a data folder of its own, and
    /// stops it. Before setting the site up it tries the setup form's two refusals and keeps the answers.
    /// </summary>
    public class SiteFixture : IDisposable
    {
        public const string Admin = "admin", AdminPassword = "secret1";
        public readonly string Root, DataDir, BaseUrl;
        public readonly string SetupBadName, SetupMismatch, SetupDone;
        private readonly Process process;

        public SiteFixture()
        {
            Root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(Root, "cylaria.sln"))) Root = Path.GetDirectoryName(Root);
            DataDir = Path.Combine(Path.GetTempPath(), "portal-test-" + Guid.NewGuid().ToString("N"));
            int http = FreePort();
            BaseUrl = "http://127.0.0.1:" + http;
            ProcessStartInfo psi = new ProcessStartInfo("bash", "start.sh " + DataDir);
            psi.WorkingDirectory = Root;
            psi.UseShellExecute = false;
            psi.EnvironmentVariables["HTTP_PORT"] = http.ToString();
            psi.EnvironmentVariables["SQL_PORT"] = FreePort().ToString();
            psi.EnvironmentVariables["SMTP_PORT"] = FreePort().ToString();
            psi.EnvironmentVariables["FCGI_PORT"] = FreePort().ToString();
            process = Process.Start(psi);

            try
            {
                Browser b = new Browser(this);
                for (int i = 0; ; i++)
                {
                    try { if (b.Get("/setup.aspx").Contains("txtUserAdmin")) break; }
                    catch (AggregateException) { if (i > 120) throw; }
                    Thread.Sleep(1000);
                }
                Dictionary<string, string> form = new Dictionary<string, string> {
                    { "txtTitle", "Test portal" }, { "txtDescription", "A portal under test" },
                    { "txtUserAdmin", "bad name!" }, { "txtPassword", AdminPassword }, { "txtConfirm", AdminPassword },
                    { "txtFullName", "The Admin" }, { "txtEmail", "admin@example.com" } };
                SetupBadName = b.Submit("btnSetup", form);
                form["txtUserAdmin"] = Admin;
                form["txtConfirm"] = "other";
                SetupMismatch = b.Submit("btnSetup", form);
                form["txtConfirm"] = AdminPassword;
                SetupDone = b.Submit("btnSetup", form);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public Browser SignedIn(string user = Admin, string password = AdminPassword)
        {
            Browser b = new Browser(this);
            b.Get("/user/login/admin.aspx");
            b.Submit("btnLogin", new Dictionary<string, string> { { "txtUserName", user }, { "txtPassword", password } });
            return b;
        }

        /// <summary>The mail the sink has received, newest last.</summary>
        public string[] Mails()
        {
            string dir = Path.Combine(DataDir, "mail", "new");
            if (!Directory.Exists(dir)) return new string[0];
            FileInfo[] files = new DirectoryInfo(dir).GetFiles();
            Array.Sort(files, (x, y) => x.LastWriteTimeUtc.CompareTo(y.LastWriteTimeUtc));
            return Array.ConvertAll(files, f => File.ReadAllText(f.FullName));
        }

        /// <summary>Requests the home page as a visitor of that host name, following no redirect.</summary>
        public HttpResponseMessage Visit(string host)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, BaseUrl + "/");
            request.Headers.Host = host;
            return new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }).SendAsync(request).Result;
        }

        /// <summary>
        /// A free port below the ephemeral range, so that no outgoing connection takes it before its
        /// server listens on it.
        /// </summary>
        public static int FreePort()
        {
            Random random = new Random(Guid.NewGuid().GetHashCode());
            while (true)
            {
                int port = random.Next(10000, 32000);
                try
                {
                    TcpListener l = new TcpListener(IPAddress.Loopback, port);
                    l.Start();
                    l.Stop();
                    return port;
                }
                catch (SocketException) { }
            }
        }

        public void Dispose()
        {
            Process.Start("kill", "-TERM " + process.Id).WaitForExit();
            process.WaitForExit(20000);
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture> { }

    /// <summary>
    /// A browser with cookies that follows redirects and posts back the page it shows, its hidden and
    /// filled fields included. Fields are named by their control ID (the end of the posted name).
    /// </summary>
    public class Browser
    {
        private readonly SiteFixture site;
        private readonly HttpClient client;
        public string Html = "", Url = "";

        public Browser(SiteFixture site)
        {
            this.site = site;
            HttpClientHandler handler = new HttpClientHandler { CookieContainer = new CookieContainer() };
            client = new HttpClient(handler) { Timeout = TimeSpan.FromMinutes(3) };
        }

        public string Get(string path)
        {
            return Read(client.GetAsync(site.BaseUrl + path).Result);
        }

        /// <summary>Form fields from pairs of control ID and value.</summary>
        public static Dictionary<string, string> Form(params string[] idsAndValues)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            for (int i = 0; i < idsAndValues.Length; i += 2) fields[idsAndValues[i]] = idsAndValues[i + 1];
            return fields;
        }

        /// <summary>Fetches a resource (an image, say) in this browser's session, leaving the page as it is.</summary>
        public HttpResponseMessage Fetch(string path)
        {
            return client.GetAsync(site.BaseUrl + path).Result;
        }

        /// <summary>Runs a statement in the SQL console (signed in as the admin); gives its row count, ":", then its grid's cells after the first.</summary>
        public string Sql(string query)
        {
            Get("/admin/sql/admin.aspx");
            Match m = Regex.Match(Submit("btnRun", Form("txtQuery", query)), "lblMessage\">([^<]*)<");
            string cells = string.Join(",", Regex.Matches(Html.Substring(m.Index), "<td>([^<]*)</td>")
                .Cast<Match>().Select(c => c.Groups[1].Value).Skip(1));
            return m.Groups[1].Value + ":" + cells;
        }

        /// <summary>Posts the current page's form as a click on the button with that ID.</summary>
        public string Submit(string button, Dictionary<string, string> fields = null)
        {
            List<KeyValuePair<string, string>> form = Fields(fields);
            form.Add(new KeyValuePair<string, string>(Name(button), "click"));
            return Post(form);
        }

        /// <summary>Posts the current page's form as a postback raised by the control with that ID.</summary>
        public string PostBack(string control, Dictionary<string, string> fields = null)
        {
            List<KeyValuePair<string, string>> form = Fields(fields);
            form.RemoveAll(p => p.Key == "__EVENTTARGET");
            form.Add(new KeyValuePair<string, string>("__EVENTTARGET", Name(control)));
            return Post(form);
        }

        /// <summary>Posts the current page's form with a file as the upload field of that ID.</summary>
        public string Upload(string button, string fileField, string fileName, byte[] content)
        {
            MultipartFormDataContent data = new MultipartFormDataContent();
            foreach (KeyValuePair<string, string> p in Fields(null)) data.Add(new StringContent(p.Value), p.Key);
            data.Add(new StringContent("click"), Name(button));
            data.Add(new ByteArrayContent(content), Name(fileField), fileName);
            return Read(client.PostAsync(Action(), data).Result);
        }

        private string Post(List<KeyValuePair<string, string>> form)
        {
            return Read(client.PostAsync(Action(), new FormUrlEncodedContent(form)).Result);
        }

        private string Read(HttpResponseMessage response)
        {
            Url = response.RequestMessage.RequestUri.ToString();
            Html = response.Content.ReadAsStringAsync().Result;
            return Html;
        }

        private string Action()
        {
            Match m = Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"");
            return new Uri(new Uri(Url), WebUtility.HtmlDecode(m.Groups[1].Value)).ToString();
        }

        /// <summary>The posted name of the control with that ID.</summary>
        public string Name(string id)
        {
            foreach (Match m in Regex.Matches(Html, "name=\"([^\"]+)\""))
            {
                string name = m.Groups[1].Value;
                if (name == id || name.EndsWith("$" + id)) return name;
            }
            return id;
        }

        private List<KeyValuePair<string, string>> Fields(Dictionary<string, string> given)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(Html, "<input([^>]*)>"))
            {
                string a = m.Groups[1].Value, type = Attr(a, "type"), name = Attr(a, "name");
                if (name == null || type == "submit" || type == "button" || type == "image" || type == "file") continue;
                if ((type == "checkbox" || type == "radio") && !a.Contains("checked")) continue;
                values[name] = WebUtility.HtmlDecode(Attr(a, "value") ?? (type == "checkbox" ? "on" : ""));
            }
            foreach (Match m in Regex.Matches(Html, "<textarea([^>]*)>(.*?)</textarea>", RegexOptions.Singleline))
                values[Attr(m.Groups[1].Value, "name")] = WebUtility.HtmlDecode(m.Groups[2].Value);
            foreach (Match m in Regex.Matches(Html, "<select([^>]*)>(.*?)</select>", RegexOptions.Singleline))
            {
                Match opt = Regex.Match(m.Groups[2].Value, "<option[^>]*selected[^>]*value=\"([^\"]*)\"");
                if (!opt.Success) opt = Regex.Match(m.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
                if (opt.Success) values[Attr(m.Groups[1].Value, "name")] = WebUtility.HtmlDecode(opt.Groups[1].Value);
            }
            if (given != null)
                foreach (KeyValuePair<string, string> p in given) values[Name(p.Key)] = p.Value;
            return new List<KeyValuePair<string, string>>(values);
        }

        private static string Attr(string attributes, string name)
        {
            Match m = Regex.Match(attributes, "\\b" + name + "=\"([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : null;
        }
    }
}
