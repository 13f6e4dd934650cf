using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Browser.Shared.Json;
using Config.Parts;
using Db.Firebird.Contexts;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using Db.Interfaces.PoADb.Repo;
using DocumentSenderService.Interfaces;
using EdoConverter.BackgroundService;
using EdoHandler.Regulations.Handlers.UserRequests.Departments.Base.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using MK.Interface;
using NUnit.Framework;
using Router.Interfaces;
using WebModuleSystem;
using WebModuleSystem.Interfaces;

namespace WebModule.Tests
{
    /// <summary>
    /// The web module's start as the desktop host calls it: 082's AppBuilder with the services that only the host has,
    /// Build over a root folder's settings files (Referent.ini, Referent0.ini) that point the MK-Online, statistics and
    /// online-service settings at their stand-ins, give the HTTP port and name a fresh main database, then Start.
    /// </summary>
    public class WebModuleStartTests
    {
        private MkOnlineServer.MkOnlineServer _mk;
        private StatReceiver.StatReceiver _stat;
        private OsServer.OsServer _os;
        private string _root;
        private int _port;
        private IAppProvider _app;

        [OneTimeSetUp]
        public void Build()
        {
            (_mk, _stat, _os) = (new(), new(), new());
            _root = Path.Combine(Path.GetTempPath(), "wm-" + Guid.NewGuid().ToString("N"));
            _port = SharedLayerHost.FreePort();
            Directory.CreateDirectory(_root);
            // The builder reads PathToRootRefDir + @"\" + name; on Linux that names a file beside the root folder.
            File.WriteAllText(_root + @"\Referent.ini",
                $"[WebModule]\nAspNetServicePort={_port}\nApiServiceUrl={_os.Uri}\nRedirectServiceUrl={_os.Uri}\n" +
                $"[MkOnlineProxy]\nOnlineMainAddress={_mk.Uri}\n[Referent]\nSendInfoURL={_stat.Uri}\n" +
                $"[DB]\nDB=main{Path.GetFileName(_root).Replace("-", "")}\nConnectEncoding=UTF8\n");
            File.WriteAllText(_root + @"\Referent0.ini", "[Proxy]\n");
            var folders = new FolderSettings
            {
                PathToRootRefDir = _root, PathToDbFolder = Path.Combine(_root, "Db"), PathToStorageFolder = Path.Combine(_root, "Storage"),
                PathToTempFolder = Path.Combine(_root, "Temp"), PathToStatFolder = Path.Combine(_root, "Stat"),
                StartUpFolder = TestContext.CurrentContext.TestDirectory
            };
            _app = new AppBuilder()
                .AddService<IMkProvider, MkOnlineTests.NoDesktopMk>()
                .AddService<IDocumentSenderService, EdoHost.KeptSender>()
                .Build(new ProductInfo { InitiatorName = "tests", InitiatorVersion = "1" }, folders);
        }

        [OneTimeTearDown]
        public void TearDown()
        {
            using (var scope = _app.GetService<IServiceProvider>().CreateScope())
                scope.ServiceProvider.GetRequiredService<MainDbContext>().Database.EnsureDeleted();
            _app.Dispose();
            _mk.Dispose();
            _stat.Dispose();
            _os.Dispose();
            Directory.Delete(_root, true);
        }

        [SetUp]
        public void Start() => _app.Start();

        [TearDown]
        public void Stop() => _app.Stop();

        private bool Listening()
        {
            using var client = new TcpClient();
            try
            {
                client.Connect(IPAddress.Loopback, _port);
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        [Test]
        public void StopStopsTheHostAndItsServicesAndALaterStartBuildsAFreshHost()
        {
            var first = _app.GetService<IHostApplicationLifetime>();
            var worker = _app.GetHostedService<FssEdoConverterWorker>();
            Assert.IsTrue(first.ApplicationStarted.IsCancellationRequested);
            Assert.IsFalse(worker.ExecuteTask.IsCompleted);
            Assert.IsTrue(Listening());

            _app.Stop();

            Assert.IsTrue(first.ApplicationStopped.IsCancellationRequested);
            Assert.IsTrue(worker.ExecuteTask.IsCompleted);
            Assert.IsFalse(Listening());

            _app.Start();

            Assert.AreNotSame(first, _app.GetService<IHostApplicationLifetime>());
            Assert.AreNotSame(worker, _app.GetHostedService<FssEdoConverterWorker>());
            Assert.IsTrue(Listening());
        }
    }
}
