/*
 * Registers every service the module's host needs in one chained call, covering logging, config
 * and routers, then databases, domain services, background workers and helpers. Order matters only
 * where the same interface is registered twice, because a single resolution returns the last
 * registration. AddBackServices adds hosted workers that start and stop with the host, and
 * AddWindow makes the window service a singleton. Some values are captured while the collection is
 * filled: the IIxdeTro instance and the temp folder settings are created from the config at that
 * point.
 */
using Cache.InMemory;
using Common.MkHandler;
using Common.ProgressEdo;
using Common.View.PinCodeInputWindow;
using CommonHandler.Service;
using Config.Interfaces;
using Db.Firebird.Di;
using EdoConverter;
using EdoHandler;
using ExternalService.Services.Di;
using FileProvider.FileSystem;
using Fss.Services;
using HashService.Sha256.Di.Microsoft.Di;
using MessageBroker.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using MK;
using MK.Queue.Operator;
using NLog.Extensions.Logging;
using OrgProvider.Services.Di;
using PoA.BackgroundService;
using PoA.Services;
using Cyrovel.Services;
using Router.Base;
using Router.Fss;
using Router.PoA.Support;
using Router.Cyrovel;
using Router.Rpn;
using Router.SocFund;
using Rpn.Services;
using SenderIdentification.Interfaces;
using SendToDepartmentService.Interfaces;
using Services.Shared;
using SignFileService.Interfaces;
using SocFund.Services;
using StatService.BackgroundService;
using StatService.Net.Di;
using StreamProvider.NetImpl;
using TempFldOperator.Di;
using TempFldOperator.Interfaces.Settings.Impl;
using TxCommunicationService.Di;
using IxdeTro;
using IxdeTro.Interface.Base;
using View.Adapter.Factory.Di;
using WebModuleSystem.Interfaces.Window;

namespace WebModuleSystem
{
    internal static class DiExtensions
    {


        /// <summary>
        /// The config becomes an IWebAppConfig singleton, so every service gets the same settings
        /// instance. IxdeTroFactory.Create runs here, once per host build, and its result is shared
        /// as a singleton. TempFolderPath is null when FoldersSettings is null.
        /// </summary>
        public static void AddServices(this IServiceCollection serviceCollection, IWebAppConfig appConfig) => serviceCollection
            .AddLog().AddSingleton(appConfig).AddRouter().AddMainDb().AddPoAdb().AddPoAServices().AddOrgProvider().AddBackServices().AddServiceIntegration().AddPoAErrorHandler().AddEdoHandler()
            .AddViewGenerators().AddWindow().AddMkProxy(appConfig)
            .AddInMemoryMessageBroker().AddSha256HashService().AddCacheProvider().AddFileProvider()
            .AddRpnService().AddRpnRouter()
            .AddCyrovelService().AddCyrovelRouter()
            .AddFssService().AddFssRouter()
            .AddSocFundService().AddSocFundRouter()
            .AddSharedService().AddCommonHandler().AddSingleton<IIxdeTro>(
            IxdeTroFactory.Create(new CrossCryptoTokenLogon(appConfig),
                null,
                null))
            .AddTempFldOperator(new TempFldSettings
            {
                TempFolderPath = appConfig.FoldersSettings?.PathToTempFolder
            }).
            AddScoped<ISenderIdentificationService, SenderIdentification.SenderIdentification>().
            AddScoped<ISendToDepartmentService, SendToDepartmentService.SendToDepartmentService>().
                AddScoped<ISignFileService, SignFileService.SignFileService>().
            AddSingleton<Helper.Module.Interfaces.IGzipModuleOperator, ZipNetHelper.GzipOperator>()
            .AddSingleton<Helper.Module.Interfaces.IZipModuleOperator, ZipNetHelper.ZipModuleOperator>()
            .AddStreamNetProvider().AddMkHandler().AddProgressEdoFactory().AddStat().AddTxCommunicationService();

        private static IServiceCollection AddLog(this IServiceCollection serviceCollection)
        {
            // The parameterless call registers the logging infrastructure. The second call keeps
            // NLog as the only provider and lets every level from Trace upward through, so
            // filtering is left to the NLog configuration.
            serviceCollection.AddLogging();
            return serviceCollection.AddLogging(vv =>
            {
                vv.ClearProviders();
                vv.SetMinimumLevel(LogLevel.Trace);
                vv.AddNLog();
            });
        }

        private static IServiceCollection AddBackServices(this IServiceCollection serviceCollection)
        {
            // StatServiceBackgroundService is registered as a hosted service, so the host starts
            // and stops it along with itself.
            return serviceCollection.AddPoABackServices().AddMkProxyWorker().AddEdoConverterServices().AddEdoRemoverServices().AddHostedService<StatServiceBackgroundService>(); 
        }

        private static IServiceCollection AddWindow(this IServiceCollection serviceCollection)
        {
            // One Window instance, together with the dependencies it captures, serves every caller
            // for the host's lifetime.
            return serviceCollection.AddSingleton<IWindow, Window>();
        }
    }
}
