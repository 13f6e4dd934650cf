/*
 * Registers the MK adapter and provider as singletons and adds the online proxy services through
 * AddMkOnlineProxy.
 */
using Config.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Mk.Online;
using MK.Interface;

namespace MK
{
    public static class MkProxyServiceExtensions
    {
        public static IServiceCollection AddMkProxy(this IServiceCollection serviceCollection,
            IWebAppConfig webAppConfig)
        {
            return serviceCollection
                // common mk
               .AddSingleton<IMkAdapter, MkAdapter>()
               .AddSingleton<IMk, MkProvider>()
                // online mk
               .AddMkOnlineProxy(webAppConfig);
        }
    }
}
