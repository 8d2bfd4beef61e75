using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using Xunit;

// SetHttpContext swaps ConfigurationManager's configuration for a moment; a test of another
// collection reading App.config (the captcha key) at that moment failed, so collections run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OpenPhotoAlbum.Tests
{
    /// <summary>
    /// Starts the site with start.sh on test ports, on a copy of the web root with a fresh database
    /// and mail folder. The database port and the captcha key are the ones in the test's App.config,
    /// so the tests' own manager calls reach the same database as the site and read its captchas.
    /// </summary>
    public class SiteFixture : IDisposable
    {
        public const int HttpPort = 18080;
        public const int DatabasePort = 14331;
        public const int SmtpPort = 12525;
        public const int FastCgiPort = 19000;
        public static readonly string BaseUrl = "http://127.0.0.1:" + HttpPort;
        private readonly string _folder;
        private Process _site;

        public SiteFixture()
        {
            _folder = Path.Combine(Path.GetTempPath(), "opa-site-" + Guid.NewGuid().ToString("N"));
            string siteRoot = Path.Combine(_folder, "site");
            Directory.CreateDirectory(_folder);
            Run("cp", "-r \"" + Path.Combine(Root, "src") + "\" \"" + siteRoot + "\"");
            string webConfig = Path.Combine(siteRoot, "Web.config");
            File.WriteAllText(webConfig, File.ReadAllText(webConfig)
                .Replace("127.0.0.1,14330", "127.0.0.1," + DatabasePort)
                .Replace("<appSettings>", "<appSettings><add key=\"captchaKey\" value=\"" + ConfigurationManager.AppSettings["captchaKey"] + "\" />")
                .Replace("\"SmtpServerPort\" value=\"2525\"", "\"SmtpServerPort\" value=\"" + SmtpPort + "\""));
            Start();
        }

        private void Start()
        {
            string siteRoot = SiteRoot;
            ProcessStartInfo start = new ProcessStartInfo("bash", "\"" + Path.Combine(Root, "start.sh") + "\"") { UseShellExecute = false };
            start.EnvironmentVariables["SITE_ROOT"] = siteRoot;
            start.EnvironmentVariables["RUN_DIR"] = Path.Combine(_folder, "run");
            start.EnvironmentVariables["HTTP_PORT"] = HttpPort.ToString();
            start.EnvironmentVariables["FCGI_PORT"] = FastCgiPort.ToString();
            start.EnvironmentVariables["DB_PORT"] = DatabasePort.ToString();
            start.EnvironmentVariables["SMTP_PORT"] = SmtpPort.ToString();
            _site = Process.Start(start);
            WaitForPort(DatabasePort);
            WaitForPort(FastCgiPort);
            WaitForPort(HttpPort);
        }

        public string SiteRoot
        {
            get { return Path.Combine(_folder, "site"); }
        }

        public string MailFolder
        {
            get { return Path.Combine(_folder, "run", "mail", "new"); }
        }

        public static string Root
        {
            get
            {
                string folder = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(folder, "OpenPhotoAlbum.sln")))
                {
                    folder = Path.GetDirectoryName(folder.TrimEnd('/'));
                }
                return folder;
            }
        }

        private static void Run(string program, string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
            }
        }

        private static void WaitForPort(int port)
        {
            for (int i = 0; i < 600; i++)
            {
                if (PortOpen(port))
                {
                    return;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("nothing listens on port " + port);
        }

        /// <summary>
        /// ActionManager reads the current request's address (127.0.0.1 here). Mono's System.Web
        /// takes over ConfigurationManager once a context exists; the test's App.config is put back.
        /// </summary>
        public static void SetHttpContext()
        {
            FieldInfo configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            Assert.NotNull(ConfigurationManager.ConnectionStrings["dbConnectionString"]);
            object appConfig = configSystem.GetValue(null);
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("/", AppDomain.CurrentDomain.BaseDirectory, "default.aspx", "", new StringWriter()));
            configSystem.SetValue(null, appConfig);
        }

        /// <summary>Stops and starts the stack again on the same database, as after a site restart.</summary>
        public void Restart()
        {
            Stop();
            System.Data.SqlClient.SqlConnection.ClearAllPools();
            Start();
        }

        private void Stop()
        {
            Run("kill", "-TERM " + _site.Id);
            _site.WaitForExit(20000);
            for (int i = 0; i < 100 && (PortOpen(HttpPort) || PortOpen(DatabasePort) || PortOpen(FastCgiPort)); i++)
            {
                Thread.Sleep(100);
            }
        }

        private static bool PortOpen(int port)
        {
            try
            {
                using (new TcpClient("127.0.0.1", port))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            Stop();
            Directory.Delete(_folder, true);
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }
}
