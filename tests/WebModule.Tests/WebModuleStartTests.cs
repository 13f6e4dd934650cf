/*
 * Builds the whole web module once per fixture against local servers for MK-Online, statistics and
 * the online service. It checks the module through its router, its HTTP port and its hosted
 * services. OneTimeSetUp builds the app but does not start it. Each test runs between Start in
 * SetUp and Stop in TearDown, so every test sees a freshly started host. OneTimeTearDown deletes
 * the main database before disposing the app, then disposes the servers and removes the root
 * folder and the two ini files.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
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
            // The host's reference files: the MK dictionaries that the department lists name periods from.
            foreach (var file in Directory.GetFiles(Path.Combine(TestContext.CurrentContext.TestDirectory, "Dictionary")))
                File.Copy(file, Path.Combine(Directory.CreateDirectory(Path.Combine(_root, "Dictionary")).FullName, Path.GetFileName(file)));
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
            // The database is deleted through the app's container before _app.Dispose, because the
            // context can only be resolved while that container is alive.
            using (var scope = _app.GetService<IServiceProvider>().CreateScope())
                scope.ServiceProvider.GetRequiredService<MainDbContext>().Database.EnsureDeleted();
            _app.Dispose();
            _mk.Dispose();
            _stat.Dispose();
            _os.Dispose();
            Directory.Delete(_root, true);
            // On Linux the ini files sit beside the root folder rather than in it, so the
            // recursive delete above leaves them behind.
            File.Delete(_root + @"\Referent.ini");
            File.Delete(_root + @"\Referent0.ini");
        }

        [SetUp]
        public void Start() => _app.Start();

        [TearDown]
        public void Stop() => _app.Stop();

        /// <summary>
        /// A refused loopback connection surfaces as SocketException and yields false, which tells
        /// whether the module's HTTP server is up.
        /// </summary>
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

        /// <summary>
        /// Each insert runs in its own scope, which is disposed after the awaited call, so scoped
        /// repositories and contexts are not shared between inserts.
        /// </summary>
        private async Task<T> Store<T>(Func<IServiceProvider, Task<T>> insert)
        {
            using var scope = _app.GetService<IServiceProvider>().CreateScope();
            return await insert(scope.ServiceProvider);
        }

        /// <summary>
        /// Sends a page message through the router, serialises the reply with MessageJson and
        /// returns only its result property.
        /// </summary>
        private async Task<JsonElement> Dispatch(string route, string body = "") =>
            JsonDocument.Parse(MessageJson.Serialize(await _app.GetService<IRouter>().DispatchAsync(SharedLayerHost.PageMessage(route, body))))
                .RootElement.GetProperty("result");

        [Test]
        public async Task RoutesOfTheStartedModuleGiveStoredRowsAndItsPortAStoredDocument()
        {
            // The INN is 77 followed by the current tick count modulo 10^10, so ticks ending in
            // 4567891234 give 774567891234, which differs between runs.
            var inn = "77" + DateTime.Now.Ticks % 10000000000;
            var box = "box" + inn;
            await Store(s => s.GetRequiredService<IBoxesRepo>().InsertAsync(new Boxes { Id = box, Inn = inn }));
            var person = await Store(s => s.GetRequiredService<ILegalPersonRepo>().InsertAsync(new LegalPerson { Id = box, Inn = inn, Name = "ООО \"Лес\"" }));
            var docFlow = await Store(s => s.GetRequiredService<IDocFlowsRepo<FssDocFlow>>().InsertAsync(new FssDocFlow
                { DocFlowId = "df-1", BoxName = box, GroupId = 4, DocFlowName = "Требование", Rns = "7701000001", SendDate = DateTime.Now }));
            // The main document id d1 here matches the id given to the container's request
            // document and the idIntoContainer asked for below.
            var transaction = await Store(s => s.GetRequiredService<ITransactionsRepo<FssDocFlow, FssTransInfo>>().InsertAsync(new FssTransInfo
            {
                DocFlowId = docFlow.Id, MessageId = "msg-1", TransCode = 1,
                TransCommonInfo = "{\"TransactionInfo\":{\"MainDocumentInfo\":{\"IdIntoContainer\":\"d1\",\"FileName\":\"request.xml\"}}}"
            }));
            var container = (MemoryStream)new ContainerLoadTests.ContainerBuilder("пакет", "ФСС:1.0", "ПОВЭД", "ЗапросПОВЭД")
                .Doc("описание", "desc.bin", "<описание/>").Doc("ЗапросПОВЭД", "request.bin", "<запрос>1</запрос>", id: "d1").Build();
            // The container is stored under EmailId msg-1, the same value as the transaction's
            // MessageId.
            await Store(s => s.GetRequiredService<IEmailFilesRepo>().InsertAsync(new EmailFile { EmailId = "msg-1", FileName = "fss.zip", Content = container.ToArray() }));

            var organizations = await Dispatch("api/organizations?searchText=" + inn);
            var docFlows = await Dispatch($"api/fss/docFlows?boxName={box}&idGroup=4&sortColumnName=rns", "{}");
            // preLoadContent answers with a URL part rather than the document. Fetching that part
            // from the module's own port returns the content.
            var link = (await Dispatch($"api/fss/preLoadContent?transId={transaction.Id}&idIntoContainer=d1")).GetProperty("loadedUrlPart").GetString();
            using var http = new HttpClient { BaseAddress = new Uri($"http://localhost:{_port}/") };
            var document = Encoding.UTF8.GetString(await http.GetByteArrayAsync(link));
            // The legal person row is deleted before the assertions run, so it is gone even if one
            // fails. The other inserted rows stay in the database.
            await Store(s => { s.GetRequiredService<ILegalPersonRepo>().Delete(person); return Task.FromResult(0); });

            Assert.AreEqual(new[] { "ООО \"Лес\"" }, organizations.GetProperty("data").EnumerateArray().Select(q => q.GetProperty("name").GetString()));
            Assert.AreEqual(new[] { "7701000001" }, docFlows.GetProperty("data").EnumerateArray().Select(q => q.GetProperty("rns").GetString()));
            Assert.AreEqual("<запрос>1</запрос>", document);
        }

        [Test]
        public async Task StopConverterStopsBothConverterWorkersAndStartConverterStartsThem()
        {
            var workers = new EdoConverter.BackgroundService.Base.EdoConverterWorkerBase[]
                { _app.GetHostedService<CyrovelEdoConverterWorker>(), _app.GetHostedService<FssEdoConverterWorker>() };

            await _app.StopConverter();

            // StopConverter must leave the application running: ApplicationStopping stays
            // unsignalled while both workers' ExecuteTask complete within ten seconds.
            Assert.IsFalse(_app.GetService<IHostApplicationLifetime>().ApplicationStopping.IsCancellationRequested);
            Assert.IsTrue(SpinWait.SpinUntil(() => workers.All(q => q.ExecuteTask.IsCompleted), TimeSpan.FromSeconds(10)));

            await _app.StartConverter();

            // Checked right after StartConverter without waiting, the same worker instances have
            // running tasks again.
            Assert.IsTrue(workers.All(q => !q.ExecuteTask.IsCompleted));
        }

        [Test]
        public void StopStopsTheHostAndItsServicesAndALaterStartBuildsAFreshHost()
        {
            // These instances are captured before Stop so their state can be checked afterwards.
            // The later Start must then produce new ones rather than restart these.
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
