using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Cache.InMemory;
using Common.Interfaces.Enums;
using Common.MkHandler;
using Common.ProgressEdo;
using CommonHandler.Service;
using Cyrovel.Services;
using Config;
using Config.Parts;
using Config.Parts.MkSetting;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using DocumentSenderService.Interfaces;
using EdoConverter;
using EdoHandler;
using EdoHandler.Regulations.Handlers.UserRequests.Departments.Base.Interfaces;
using FileProvider.FileSystem;
using HashService.Sha256.Di.Microsoft.Di;
using IxdeTro;
using IxdeTro.Interface.Base;
using Microsoft.Extensions.DependencyInjection;
using MK;
using MK.Interface;
using MK.Interface.Models;
using MK.Interface.Models.Enums;
using MK.Interface.Models.Impl;
using MK.Interface.Models.Result;
using SenderIdentification.Interfaces.Models;
using Services.Shared;
using StreamProvider.Abstraction;
using StreamProvider.NetImpl;
using TempFldOperator.Di;
using TempFldOperator.Interfaces.Settings.Impl;

namespace WebModule.Tests
{
    /// <summary>
    /// The services of the web module's start (082's DiExtensions) that 110's jobs run through: the main and PoA
    /// databases (fresh ones on the PostgreSQL stand-in), AddEdoHandler, the MK check on the MK-Online stand-in, the
    /// file store, the crypto service on the crypto engine's stand-in and the temp folder; with what the host hands in:
    /// the operator's transport (a sender that keeps what it is given), the desktop checker, the certificate choice (the
    /// first one) and the FSS sender certificates' cache that 145 registers.
    /// </summary>
    internal sealed class EdoHost : IDisposable
    {
        private readonly MkOnlineServer.MkOnlineServer _mk = new();
        private readonly TestDatabases _db;

        public EdoHost()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Root = Path.Combine(Path.GetTempPath(), "edo-" + Guid.NewGuid().ToString("N"));
            _db = new TestDatabases(s => s
                .AddEdoHandler().AddEdoConverterServices().AddEdoRemoverServices().AddMkProxy(Config)
                .AddSha256HashService().AddCacheProvider().AddFileProvider()
                .AddSingleton<IIxdeTro>(IxdeTroFactory.Create(null, null, null))
                .AddTempFldOperator(new TempFldSettings { TempFolderPath = Path.Combine(Root, "Temp") })
                .AddSingleton<Helper.Module.Interfaces.IGzipModuleOperator, ZipNetHelper.GzipOperator>()
                .AddSingleton<Helper.Module.Interfaces.IZipModuleOperator, ZipNetHelper.ZipModuleOperator>()
                .AddStreamNetProvider().AddMkHandler().AddProgressEdoFactory()
                .AddSingleton<IMkProvider, HostMk>().AddCommonHandler().AddSharedService().AddCyrovelService()
                .AddSingleton<IDocumentSenderService>(Sent)
                .AddSingleton<ICertificateChooseService, FirstCertificate>()
                .AddSingleton<ICertificateCacheService<FssDocFlow>, FssCertificateCache>(), config =>
            {
                Config = config;
                config.ProductInfo = new ProductInfo { InitiatorName = "tests", InitiatorVersion = "1" };
                config.FoldersSettings = new FolderSettings
                {
                    PathToRootRefDir = NUnit.Framework.TestContext.CurrentContext.TestDirectory,
                    PathToStorageFolder = Path.Combine(Root, "Storage"),
                    PathToTempFolder = Path.Combine(Root, "Temp"),
                    PathToStatFolder = Path.Combine(Root, "Stat")
                };
                config.ProxySettings = new ProxySettings { Login = "", Password = "", Url = "" };
                config.StatCommonSettings = new StatSettings();
                config.MkOnlineSettings = new MkOnlineSettings
                {
                    CloudStorageSettings = new MitaTroSettings(),
                    CacheSettings = new CacheSettings(),
                    ServiceConnectionAddress = _mk.Uri.ToString(),
                    TimeOut = TimeSpan.FromSeconds(10),
                    TimeBtwReqRes = TimeSpan.FromMilliseconds(100),
                    CountOfTryGetResult = 5
                };
            });
            IxdeTroFactory.Initialize(null);
            Provider.GetRequiredService<IMk>().Init().GetAwaiter().GetResult();
            Provider.GetRequiredService<IMkOnline>().UpdateAuthInfo(new List<Tuple<string, string>> { Tuple.Create("box@mail", "secret") }).GetAwaiter().GetResult();
        }

        public string Root { get; }

        public WebAppConfig Config { get; private set; }

        public ServiceProvider Provider => _db.Provider;

        public KeptSender Sent { get; } = new();

        /// <summary>
        /// Runs the action in a scope of its own, as the host does for each request.
        /// </summary>
        public async Task<T> InScope<T>(Func<IServiceProvider, Task<T>> action)
        {
            using var scope = Provider.CreateScope();
            return await action(scope.ServiceProvider);
        }

        public Task InScope(Func<IServiceProvider, Task> action) => InScope(async p => { await action(p); return 0; });

        public void Dispose()
        {
            _db.Dispose();
            _mk.Dispose();
            if (Directory.Exists(Root)) Directory.Delete(Root, true);
        }

        /// <summary>
        /// The host's transport to the operator: keeps each container it is handed.
        /// </summary>
        public sealed class KeptSender : IDocumentSenderService
        {
            public List<(string Path, byte[] Content, string Headers, string BoxName)> FssResponses { get; } = new();

            public string SendDocumentGetDocFlowId(string idElectronPoa, DepartmentsType department, IInfoForSend senderOrgInfo) =>
                throw new NotSupportedException();

            public void SendFssResponse(string containerPath, string headers, string boxname) =>
                FssResponses.Add((containerPath, File.ReadAllBytes(containerPath), headers, boxname));
        }

        /// <summary>
        /// The desktop checker that the host hands in; as the host's test application does, it has MK-Online extract,
        /// and no visualization: it keeps what it is asked to visualize.
        /// </summary>
        internal sealed class HostMk : IMkProvider
        {
            private readonly IMkOnline _online;
            private readonly IStreamProvider _streams;

            public HostMk(IMkOnline online, IStreamProvider streams) => (_online, _streams) = (online, streams);

            /// <summary>
            /// The text of each document handed to Visualize.
            /// </summary>
            public List<string> Visualized { get; } = new();

            public MkType TypeOf => MkType.Desktop;
            public bool IsMkInit => true;
            public Task Init() => Task.CompletedTask;

            public Task<IResult> Extract(IDocumentBatch documentBatch) => _online.Extract(documentBatch);

            public Task<IResult> Validate(IDocumentBatch documentBatch) => None();
            public Task<IResult> ExtractWithValidate(IDocumentBatch documentBatch) => None();
            public Task<IResult> GetDocCircInfo(string fileName) => None();
            public Task<IResult> Visualize(IDocumentBatch documentBatch, IVisualizationParams visualizationParams)
            {
                Visualized.AddRange(documentBatch.DocsToValidate.Select(q => new StreamReader(_streams.Get(q.IdDocument)).ReadToEnd()));
                return None();
            }
            private static Task<IResult> None() => Task.FromResult(Result.BadResult("No desktop checker on this machine"));
        }

        private sealed class FirstCertificate : ICertificateChooseService
        {
            public string ChooseThumbprint(ICollection<string> thumbprints, string boxName, string data) => thumbprints.FirstOrDefault();
        }

        private sealed class FssCertificateCache : ICertificateCacheService<FssDocFlow>
        {
            public IDictionary<string, string> Thumbprints { get; } = new Dictionary<string, string>();
        }
    }
}
