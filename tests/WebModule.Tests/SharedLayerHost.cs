using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using AspNetBackgroundService;
using Browser.Shared.Json;
using CommonHandler.Service;
using Common.MkHandler;
using Common.ProgressEdo;
using Config;
using Config.Interfaces;
using Config.Parts;
using Config.Parts.MkSetting;
using Cyrovel.Services;
using Db.Firebird.Contexts;
using Db.Firebird.Di;
using DocumentSenderService.Interfaces;
using EdoHandler;
using ExternalService.Services.Di;
using Fss.Services;
using Helper.Zip.DepInj;
using IxdeTro;
using IxdeTro.Interface.Base;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using MK;
using MK.Interface;
using Router.Base;
using Router.Cyrovel;
using Router.Fss;
using Router.Interfaces;
using Router.Rpn;
using Rpn.Services;
using Router.Shared.Support.WebView;
using Services.Shared;
using SocFund.Services;
using Router.SocFund;
using StreamProvider.NetImpl;
using TempFldOperator.Di;
using TempFldOperator.Interfaces.Settings.Impl;

namespace WebModule.Tests
{
    /// <summary>
    /// The web module's host as 082's AppBuilder makes it, with the parts of the department screens' shared layer and
    /// the departments' services and routers: 082's registrations that these parts use (fresh main and PoA databases on
    /// the PostgreSQL stand-in, the EDO handler with the host's sender, the MK check and dictionaries, the online
    /// service's client, the crypto service on the crypto engine's stand-in, the session temp folder) and
    /// AddAspNetService on a free port of this machine.
    /// </summary>
    internal sealed class SharedLayerHost : IAsyncDisposable
    {
        public SharedLayerHost(bool aspNetServiceEnabled)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            var name = Guid.NewGuid().ToString("N");
            Root = Path.Combine(Path.GetTempPath(), "shared-" + name);
            Config = new WebAppConfig
            {
                MainRefDbSettings = TestDatabases.Settings("Main" + name + ".fdb"),
                DoverDbSettings = TestDatabases.Settings("dover" + name + ".fdb"),
                AspNetServiceSettings = new AspNetServiceSettings { IsServiceEnabled = aspNetServiceEnabled, Port = FreePort() },
                FoldersSettings = new FolderSettings { PathToRootRefDir = AppContext.BaseDirectory, PathToTempFolder = Path.Combine(Root, "Temp") },
                MkOnlineSettings = new MkOnlineSettings { CloudStorageSettings = new MitaTroSettings(), CacheSettings = new CacheSettings() }
            };
            Host = Microsoft.Extensions.Hosting.Host.CreateDefaultBuilder()
                .ConfigureServices(s => s
                    .AddSingleton<IWebAppConfig>(Config).AddRouter().AddMainDb().AddPoAdb().AddEdoHandler()
                    .AddSharedService().AddCommonHandler().AddFssService()
                    .AddFssRouter().AddServiceIntegration().AddMkHandler()
                    .AddSingleton<IDocumentSenderService, EdoHandlerServicesTests.HostDocumentSender>()
                    .AddRpnService().AddRpnRouter()
                    .AddCyrovelService().AddCyrovelRouter()
                    .AddSocFundService().AddSocFundRouter()
                    .AddMkProxy(Config).AddSingleton<IMkProvider, MkOnlineTests.NoDesktopMk>()
                    .AddSingleton<IIxdeTro>(IxdeTroFactory.Create(null, null, null))
                    .AddTempFldOperator(new TempFldSettings { TempFolderPath = Config.FoldersSettings.PathToTempFolder })
                    .AddStreamNetProvider().AddProgressEdoFactory().AddZipOperators())
                .AddAspNetService(Config)
                .Build();
            Host.Services.GetRequiredService<IRouter>().Build();
        }

        public string Root { get; }

        public WebAppConfig Config { get; }

        public IHost Host { get; }

        public Uri BaseAddress => new Uri($"http://localhost:{Config.AspNetServiceSettings.Port}/");

        public T Get<T>(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<T>();

        /// <summary>
        /// The route's answer as 132's CommonViewModel sends it to the page.
        /// </summary>
        public async Task<JsonElement> Dispatch(string route, string body = "") =>
            JsonDocument.Parse(MessageJson.Serialize(await Host.Services.GetRequiredService<IRouter>().DispatchAsync(PageMessage(route, body)))).RootElement;

        /// <summary>
        /// A route message as the page posts it, with its body.
        /// </summary>
        public static RouteMessage PageMessage(string route, string body) =>
            MessageJson.To<RouteMessage>(MessageJson.Serialize(new { messageType = "route", route = "https://web.referent/" + route, body, _requestId = "req-1" }));

        public async ValueTask DisposeAsync()
        {
            await Host.StopAsync();
            using (var scope = Host.Services.CreateScope())
            {
                scope.ServiceProvider.GetRequiredService<MainDbContext>().Database.EnsureDeleted();
                scope.ServiceProvider.GetRequiredService<PoAContext>().Database.EnsureDeleted();
            }
            Host.Dispose();
            if (Directory.Exists(Root)) Directory.Delete(Root, true);
        }

        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
