using System;
using System.Diagnostics;
using System.Configuration;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Reflection;
using System.Web;
using System.Web.Hosting;
using Xunit;

namespace OpenPhotoAlbum.Tests
{
    /// <summary>Starts the SQL Server stand-in on a fresh database file for the tests of one collection.</summary>
    public class DatabaseFixture : IDisposable
    {
        public const int Port = 14331;
        private readonly Process _server;
        private readonly string _folder;

        public DatabaseFixture()
        {
            string root = Root;
            _folder = Path.Combine(Path.GetTempPath(), "opa-db-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_folder);
            _server = Process.Start(new ProcessStartInfo("mono")
            {
                Arguments = string.Format("\"{0}\" {1} \"{2}\" \"{3}\"",
                    Path.Combine(root, "stubs/SqlServer/bin/Debug/net48/SqlServer.exe"), Port,
                    Path.Combine(_folder, "db.sqlite"), Path.Combine(root, "src/App_Data/Schema.sql")),
                UseShellExecute = false,
            });
            WaitForPort(Port);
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

        public static void WaitForPort(int port)
        {
            for (int i = 0; i < 300; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                    {
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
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

        public void Dispose()
        {
            _server.Kill();
            _server.WaitForExit();
            Directory.Delete(_folder, true);
        }
    }

    [CollectionDefinition("database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }
}
