/*
 * Registers the online provider and its worker in the dependency-injection container. The web app
 * config is converted into proxy config as part of the proxy registration, and the worker is
 * registered once and then exposed as a hosted service.
 */
using HashService.Sha256.Di.Microsoft.Di;
using Helper.Zip.DepInj;
using Microsoft.Extensions.DependencyInjection;
using MK.Interface;
using Mk.Online;
using OnlineMkProxy.Di;
using OnlineMkProxy.Interfaces.Base;
using Config.Interfaces;

namespace Mk.Online
{
    public static class OnlineWorkerExtensions
    {
        public static IServiceCollection AddMkOnlineProxy(this IServiceCollection serviceCollection, IWebAppConfig webAppConfig)
        {
            return serviceCollection.AddSha256HashService().AddZipOperators()
                .AddSingleton<IMkOnline>(s => s.GetService<MkOnlineProvider>())
                .AddSingleton<MkOnlineProvider>()
                .AddSingleton<Helper.Interfaces.Zip.IGzipOperator, ZipNetHelper.GzipOperator>()
                .AddOnlineMKDescProxy(webAppConfig.ConvertToProxyConfig());
        }

        public static IServiceCollection AddMkOnlineWorker(this IServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton<MkOnlineAuthParamsWorker>();
            // Resolving the registered singleton makes the hosted service the same instance anyone
            // gets by requesting MkOnlineAuthParamsWorker directly.
            return serviceCollection.AddHostedService(s => s.GetRequiredService<MkOnlineAuthParamsWorker>());
        }
    }
}
