/*
 * Runs format checks through the MK-Online proxy against a local test server. Each test gets a new
 * server and a private temp root that is deleted in TearDown. Start builds a provider on that
 * root, registers a desktop checker that fails every call, calls Init, and then hands over login
 * credentials; only after both calls is the provider returned. Batch puts the XML into the stream
 * provider and refers to it by id. The tests cover a direct answer, an answer from the local
 * cache, a fall back to the desktop checker when the server is unreachable, signing in again after
 * a restart, and queued requests that the worker writes into the cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Cache.InMemory;
using Cache.Interfaces;
using Config;
using Config.Interfaces;
using Config.Parts;
using Config.Parts.MkSetting;
using Db.Common;
using MessageBroker.Interface;
using MessageBroker.Interface.Constant;
using MessageBroker.Memory;
using MessageBroker.Mk.Messages;
using MessageBroker.Mk.Messages.Enums;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using MK;
using MK.Interface;
using MK.Interface.Models;
using MK.Interface.Models.Enums;
using MK.Interface.Models.Impl;
using MK.Interface.Models.Result;
using MK.Queue.Operator;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using NUnit.Framework;
using OnlineMK.Models.Common.DocumentInfo;
using StreamProvider.Abstraction;
using StreamProvider.NetImpl;
using TempFldOperator.Di;
using TempFldOperator.Interfaces.Settings.Impl;

namespace WebModule.Tests
{
    /// <summary>
    /// The format check through MK-Online as the web module joins it (005's AddMkProxy, 131's AddMkProxyWorker) against
    /// the stand-in service, with the SQLite result cache in a temp folder.
    /// </summary>
    public class MkOnlineTests
    {
        /// <summary>
        /// A valid document whose Документ element carries KND 1151001.
        /// </summary>
        private const string WellFormed = "<?xml version=\"1.0\" encoding=\"utf-8\"?><Файл ИдФайл=\"NO_TEST_1\"><Документ КНД=\"1151001\"/></Файл>";
        /// <summary>
        /// Документ is opened but never closed before &lt;/Файл&gt;, so the service reports an
        /// unclosed 'Документ' start tag.
        /// </summary>
        private const string Broken = "<?xml version=\"1.0\" encoding=\"utf-8\"?><Файл ИдФайл=\"NO_TEST_2\"><Документ КНД=\"1151001\"></Файл>";
        private string _root;
        private MkOnlineServer.MkOnlineServer _server;

        [SetUp]
        public void SetUp()
        {
            // The root is not created here. Config paths, the stat folder, temp files and the
            // SQLite cache all go under it, so TearDown removes the whole test's data in one
            // recursive delete.
            _root = Path.Combine(Path.GetTempPath(), "MkOnlineTests", Guid.NewGuid().ToString("N"));
            _server = new MkOnlineServer.MkOnlineServer();
        }

        [TearDown]
        public void TearDown()
        {
            // The null check is needed because a test may dispose the server and set the field to
            // null.
            _server?.Dispose();
            Directory.Delete(_root, true);
        }

        [Test]
        public async Task WellFormedDocumentIsCorrectAndBrokenOneCarriesTheServiceError()
        {
            using var provider = await Start(_server.Uri);
            var mk = provider.GetRequiredService<IMk>();

            // For a good document the result comes straight from the service (OriginalData), has
            // no error values, and reads the KND from the document.
            var good = await mk.Validate(Batch(provider, "NO_TEST_1.xml", WellFormed));
            Assert.AreEqual(ValidResultSrc.OriginalData, good.ValidResultDesc);
            Assert.IsTrue(good.IsValidSuccess);
            var goodDoc = good.Parse().GetMainDocumentDictionary();
            Assert.IsEmpty(goodDoc.GetAllValuesOrEmpty(MkFlagsConst.Error));
            Assert.AreEqual("1151001", goodDoc.FirstOrDefaultTx(MkFlagsConst.Knd));

            var bad = await mk.Validate(Batch(provider, "NO_TEST_2.xml", Broken));
            Assert.AreEqual(ValidResultSrc.OriginalData, bad.ValidResultDesc);
            // The service's parser message lands in the main document's error value, and the
            // common protocol names the file.
            StringAssert.Contains("'Документ' start tag", bad.Parse().GetMainDocumentDictionary().FirstOrDefaultTx(MkFlagsConst.Error));
            StringAssert.Contains("NO_TEST_2.xml", bad.Parse().GetCommonProtocol());
        }

        [Test]
        public async Task SameBatchAgainIsAnsweredFromTheLocalCache()
        {
            using var provider = await Start(_server.Uri);
            var mk = provider.GetRequiredService<IMk>();

            // Batch stores a new stream each time, so the second batch has a different document id
            // but the same file name and content.
            var first = await mk.Validate(Batch(provider, "NO_TEST_1.xml", WellFormed));
            var again = await mk.Validate(Batch(provider, "NO_TEST_1.xml", WellFormed));

            Assert.AreEqual(ValidResultSrc.OriginalData, first.ValidResultDesc);
            // The second answer comes from the cache with the same result text and validation id,
            // and the server counted only one batch.
            Assert.AreEqual(ValidResultSrc.Cache, again.ValidResultDesc);
            Assert.AreEqual(first.MkResult, again.MkResult);
            Assert.AreEqual(first.ValidationId, again.ValidationId);
            Assert.AreEqual(1, _server.BatchesChecked);
        }

        [Test]
        public async Task UnreachableServiceFallsBackToTheDesktopChecker()
        {
            // The address is kept before the server is disposed, so nothing listens there any
            // more.
            var gone = _server.Uri;
            _server.Dispose();
            _server = null;
            using var provider = await Start(gone);

            // The online checker reports NoInternet and blocks further calls for the session.
            var online = await provider.GetRequiredService<IMkOnline>().Validate(Batch(provider, "NO_TEST_1.xml", WellFormed));
            Assert.AreEqual(ValidResultSrc.NoInternet, online.ValidResultDesc);
            Assert.IsTrue(online.DisableAnotherCallForSession);

            var mk = provider.GetRequiredService<IMk>();
            // The combined checker then returns the desktop checker's answer, recognised by its
            // error text.
            Assert.AreEqual(NoDesktopMk.Answer, (await mk.Validate(Batch(provider, "NO_TEST_1.xml", WellFormed))).ErrorText);

            // Blocked for the session: the service back at its address is not asked again.
            _server = new MkOnlineServer.MkOnlineServer(gone.Port);
            Assert.AreEqual(NoDesktopMk.Answer, (await mk.Validate(Batch(provider, "NO_TEST_1.xml", WellFormed))).ErrorText);
            // The new server at the same port checked nothing, so the block held for the session.
            Assert.AreEqual(0, _server.BatchesChecked);
        }

        [Test]
        public async Task RejectedTokenIsRenewedBySigningInAgain()
        {
            using var provider = await Start(_server.Uri);
            var mk = provider.GetRequiredService<IMk>();
            Assert.AreEqual(ValidResultSrc.OriginalData, (await mk.Validate(Batch(provider, "NO_TEST_1.xml", WellFormed))).ValidResultDesc);

            // A restarted service knows neither the token nor the refresh token it gave out.
            var port = _server.Uri.Port;
            _server.Dispose();
            _server = new MkOnlineServer.MkOnlineServer(port);

            // The old token is no longer accepted, but the check still gets an answer straight
            // from the service. The restarted server's count of 1 shows the proxy signed in again
            // with the credentials given in Start and resent the batch.
            Assert.AreEqual(ValidResultSrc.OriginalData, (await mk.Validate(Batch(provider, "NO_TEST_2.xml", Broken))).ValidResultDesc);
            Assert.AreEqual(1, _server.BatchesChecked);
        }

        [Test]
        public async Task QueuedValidateRequestIsProcessedIntoTheCache()
        {
            // The queue path also needs the worker, an in-memory broker, the cache provider and
            // the common DB service, added after the base registrations.
            using var provider = await Start(_server.Uri, s => s.AddMkProxyWorker().AddInMemoryMessageBroker().AddCacheProvider().AppendCommonDbService());
            // No host runs here, so the worker's hosted service is picked out of IHostedService
            // and started by hand.
            await provider.GetServices<IHostedService>().OfType<MkQueueService>().Single().StartAsync(CancellationToken.None);
            var request = new ValidateRequest
            {
                OperationType = MkOperationType.Validate,
                DocsToValidates = Batch(provider, "NO_TEST_1.xml", WellFormed).DocsToValidate
            };

            // The queue is there once the worker first waits on it.
            var broker = provider.GetRequiredService<IMessageBroker>();
            // Guid.Empty marks "not sent yet". The loop tries every 10 ms and swallows failures
            // only until the 10-second deadline. After that the exception filter is false, so the
            // exception escapes and fails the test.
            var id = Guid.Empty;
            for (var until = DateTime.UtcNow.AddSeconds(10); id == Guid.Empty; await Task.Delay(10))
            {
                try { id = broker.SendWithId(QueueName.MkQueue, request); }
                catch (Exception) when (DateTime.UtcNow < until) { }
            }

            // Waits up to 60 seconds for the worker to store a result under the request's id
            // string. The stored result carries that same id as its ValidationId.
            var result = provider.GetRequiredService<ILocalCacheProvider>().GetFromCacheWithRetryInTime<IResult>(id.ToString(), TimeSpan.FromSeconds(60));
            Assert.AreEqual(ValidResultSrc.OriginalData, result.ValidResultDesc);
            Assert.AreEqual(id, result.ValidationId);
            Assert.AreEqual("1151001", result.Parse().GetMainDocumentDictionary().FirstOrDefaultTx(MkFlagsConst.Knd));
        }

        /// <summary>
        /// All folders sit under the test root. The proxy settings are empty strings and the
        /// service address comes from the argument. TimeOut, TimeBtwReqRes and CountOfTryGetResult
        /// are the proxy's timing settings: 10 seconds, 100 ms and 5 tries.
        /// </summary>
        private async Task<ServiceProvider> Start(Uri service, Action<IServiceCollection> more = null)
        {
            var config = new WebAppConfig
            {
                ProductInfo = new ProductInfo { InitiatorName = "tests", InitiatorVersion = "1" },
                FoldersSettings = new FolderSettings { PathToRootRefDir = _root, PathToStatFolder = Path.Combine(_root, "Stat") },
                ProxySettings = new ProxySettings { Login = "", Password = "", Url = "" },
                StatCommonSettings = new StatSettings(),
                MkOnlineSettings = new MkOnlineSettings
                {
                    CloudStorageSettings = new MitaTroSettings(),
                    CacheSettings = new CacheSettings(),
                    ServiceConnectionAddress = service.ToString(),
                    TimeOut = TimeSpan.FromSeconds(10),
                    TimeBtwReqRes = TimeSpan.FromMilliseconds(100),
                    CountOfTryGetResult = 5
                }
            };
            var provider = Services.Build(s =>
            {
                // The desktop checker is registered as an IMkProvider next to the online one. The
                // caller's extra registrations run last.
                s.AddSingleton<IWebAppConfig>(config).AddMkProxy(config)
                 .AddSingleton<IMkProvider, NoDesktopMk>()
                 .AddStreamNetProvider()
                 .AddTempFldOperator(new TempFldSettings { TempFolderPath = Path.Combine(_root, "Temp") });
                more?.Invoke(s);
            });
            // Init runs before the credentials are given, and both finish before any test
            // validates.
            await provider.GetRequiredService<IMk>().Init();
            // What the hourly auth worker hands on from the boxes' logins.
            await provider.GetRequiredService<IMkOnline>().UpdateAuthInfo(new List<Tuple<string, string>> { Tuple.Create("box@mail", "secret") });
            return provider;
        }

        /// <summary>
        /// The XML is encoded as UTF-8 to match its declaration, and the stream provider's id for
        /// it becomes the document's IdDocument. One main document makes up the batch.
        /// </summary>
        private static DocumentBatch Batch(IServiceProvider provider, string fileName, string xml) => new()
        {
            DocsToValidate = new List<Document>
            {
                new()
                {
                    FileName = fileName,
                    IsMain = true,
                    IdDocument = provider.GetRequiredService<IStreamProvider>().Add(new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                }
            }
        };

        /// <summary>
        /// The desktop checker that the web module's host hands in; there is none on this machine.
        /// </summary>
        internal sealed class NoDesktopMk : IMkProvider
        {
            /// <summary>
            /// Tests compare ErrorText with this text to tell that the desktop checker answered.
            /// </summary>
            public const string Answer = "No desktop checker on this machine";
            public MkType TypeOf => MkType.Desktop;
            /// <summary>
            /// It reports itself as initialised, and Init does nothing, so the combined checker can
            /// fall back to it at any time.
            /// </summary>
            public bool IsMkInit => true;
            public Task Init() => Task.CompletedTask;
            public Task<IResult> Extract(IDocumentBatch documentBatch) => Bad();
            public Task<IResult> Validate(IDocumentBatch documentBatch) => Bad();
            public Task<IResult> ExtractWithValidate(IDocumentBatch documentBatch) => Bad();
            public Task<IResult> GetDocCircInfo(string fileName) => Bad();
            public Task<IResult> Visualize(IDocumentBatch documentBatch, IVisualizationParams visualizationParams) => Bad();
            /// <summary>
            /// Every operation returns the same failed result.
            /// </summary>
            private static Task<IResult> Bad() => Task.FromResult(Result.BadResult(Answer));
        }
    }
}
