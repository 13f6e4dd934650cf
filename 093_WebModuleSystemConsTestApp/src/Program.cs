/*
 * Runs the test app. Main starts an STA thread that builds the application from the InitFake
 * registrations and the GetConfig settings, opens a window on a ReportEfs document, then runs a
 * dispatcher loop on that thread. GetConfig derives every folder and database path from the
 * current directory and its parent. The two path helpers return a combined path only when it
 * exists on disk.
 */
using Config;
using Config.Interfaces;
using Config.Interfaces.Parts;
using Config.Interfaces.Parts.MkSettings;
using Config.Parts;
using Config.Parts.MkSetting;
using System;
using System.IO;
using System.Threading;
using System.Windows.Threading;
using ZalneTro.Departments.PFR.DocFlow.ReportEfs;
using WebModuleSystem.Cons.TestApp.ImplNativeService;
using WebModuleSystem.Interfaces;
using WebModuleSystem.Interfaces.Window;

namespace WebModuleSystem.Cons.TestApp
{
    public class Program
    {
        static void Main()
        {
            Console.WriteLine("Hello World!");

            // A new Thread is a foreground thread, so the process outlives Main while the
            // dispatcher runs. UiThread must come before Dispatcher.Run, because Run blocks until
            // the dispatcher shuts down.
            Thread thread = new Thread(() =>
            {
                UiThread();
                Dispatcher.Run();
            });
            // The apartment state has to be set before Start, since SetApartmentState throws once
            // the thread is running.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        private static void UiThread()
        {
            // Registers the in-process services, builds with the configuration and starts the
            // provider before the window is resolved from it.
            IAppBuilder builder = new AppBuilder().InitFake();
            var appProvider = builder.Build(GetConfig());

            appProvider.Start();

            var window = appProvider.GetService<IWindow>();

            window.ShowWithDocument("test_org_eln1", DocumentType.ReportEfs, IntPtr.Zero, Common.View.Models.ViewModelType.Accounting, null);
        }

        /// <summary>
        /// Example: ("C:\App", "a.txt") gives "C:\App\a.txt" if that file exists; otherwise it
        /// throws InvalidOperationException with the bare message "filePath".
        /// </summary>
        private static string FilePathCombine(string path, string file)
        {
            var fileName = Path.Combine(path, file);

            if (!File.Exists(fileName))
            {
                throw new InvalidOperationException("filePath");
            }

            return fileName;
        }

        /// <summary>
        /// Same check for a directory, throwing with the message "dirPath".
        /// </summary>
        private static string DirectoryPathCombine(string path, string dir)
        {
            var directories = Path.Combine(path, dir);

            if (!Directory.Exists(directories))
            {
                throw new InvalidOperationException("dirPath");
            }

            return directories;
        }

        public static IWebAppConfig GetConfig()
        {
            var currenntFolder = Directory.GetCurrentDirectory();
            // Example: from C:\App\bin, pathToDb is C:\App\Db and parent is C:\App. At a drive
            // root GetParent gives null, and Path.Combine then throws ArgumentNullException.
            var pathToDb = Path.Combine(Directory.GetParent(currenntFolder)?.FullName, "Db");
            var parent = Directory.GetParent(currenntFolder)?.FullName;
            // Both database settings share charset, client library, role, user and a lifetime of
            // 60. They differ only in the database file, and only the main reference database
            // enables logging.
            var webAppConfig = new WebAppConfig()
            {
                AspNetServiceSettings = new AspNetServiceSettings()
                {
                    IsServiceEnabled = true,
                    Port = 8081
                },

                FoldersSettings = new FolderSettings()
                {
                    PathToDbFolder = pathToDb,
                    PathToStorageFolder = Path.Combine(pathToDb, "localStorage"),
                    StartUpFolder = currenntFolder,
                    PathToRootRefDir = parent
                },

                WebView2Settings = new WebView2Settings()
                {
                    ExecutableFolder = Path.Combine(currenntFolder, "WebView2_runtime"),
                    UserFolder = currenntFolder
                },

                DoverDbSettings = new DbSettings()
                {
                    Charset = "WIN1251",
                    Password = "masterkey",
                    ClientLib = Path.Combine(parent, "fbclient.dll"),
                    DataBaseName = Path.Combine(pathToDb, "dover.fdb"),
                    ConnectionLifeTime = 60,
                    Role = "RDB$ADMIN",
                    UserId = "SYSDBA"
                },

                MainRefDbSettings = new DbSettings()
                {
                    Charset = "WIN1251",
                    Password = "masterkey",
                    ClientLib = Path.Combine(parent, "fbclient.dll"),
                    DataBaseName = Path.Combine(pathToDb, "REFERENT.FDB"),
                    ConnectionLifeTime = 60,
                    Role = "RDB$ADMIN",
                    UserId = "SYSDBA",
                    IsLoggerEnabled = true,
                }
            };

            // Set after the initializer because it is derived from PathToRootRefDir on the built
            // object; from C:\App\bin it becomes C:\App\StatFolder.
            webAppConfig.FoldersSettings.PathToStatFolder = Path.Combine(webAppConfig.FoldersSettings.PathToRootRefDir, "StatFolder");
            // Sets 30 result attempts, a one-second gap between request and result, and a
            // 19-second timeout. The cache database is refmkcache.db.
            webAppConfig.MkOnlineSettings = new MkOnlineSettings()
            {
                CacheSettings = new CacheSettings()
                {
                    CacheDbName = @"refmkcache.db",
                    IsCacheEnabled = true
                },

                CloudStorageSettings = new MitaTroSettings()
                {
                    SendWithStorage = true,
                    SendWithZipIfError = true
                },

                CountOfTryGetResult = 30,
                NeedCollectStat = true,
                ServiceConnectionAddress = @"http://mk-online-api-test.example/",
                TimeBtwReqRes = TimeSpan.FromSeconds(1),
                TimeOut = TimeSpan.FromSeconds(19)
            };

            webAppConfig.StatCommonSettings = new StatSettings()
            {
                NeedOperateWithStat = true
            };

            webAppConfig.ProductInfo = new ProductInfo()
            {
                InitiatorName = @"Референт",
                InitiatorVersion = @"1.011"
            };

            return webAppConfig;
        }
    }
}
