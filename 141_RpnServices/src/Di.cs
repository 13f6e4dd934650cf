/*
 * Registers the RPN service implementations in a dependency-injection container. It adds the
 * database support service first and then the fetch, collection, content and cache services, all
 * keyed by RpnDocFlow.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Microsoft.Extensions.DependencyInjection;
using Services.Shared.Interfaces;
using Services.Shared.Interfaces.Generics;

namespace Rpn.Services
{
    public static class Di
    {
        /// <summary>
        /// This is the single public entry point, and it returns the same collection so that
        /// registration calls can be chained.
        /// </summary>
        public static IServiceCollection AddRpnService(this IServiceCollection serviceCollection)
        {
            return serviceCollection
                .AddSupportService()
                .AddFetchService();
        }

        private static IServiceCollection AddFetchService(this IServiceCollection serviceCollection)
        {
            // Every service here is scoped except the cache. The cache is a singleton, so one
            // RpnCache instance is shared by all requests, and that is why it locks.
            return serviceCollection
                .AddScoped<IDocFlowShortInfoCollector<RpnDocFlow>, DocFlowShortInfoCollector>()
                .AddScoped<IDocFlowListCollector<RpnDocFlow, Models.RpnDocFlowItem>, DocFlowListCollector>()
                .AddScoped<ITransactionCollector<RpnDocFlow>, TransactionCollector>()
                .AddScoped<CommonHandler.Interface.ContentLoader.IDownloadContentDescFetcher<RpnDocFlow>, DownloadContentDescFetcher>()
                .AddScoped<IGroupCollector<RpnDocFlow>, GroupCollector>()
                .AddScoped<IContentPreFetcher<RpnDocFlow>, ContentPreFetcher>()
                .AddScoped<IContentPreparer<RpnDocFlow>, ContentPreparer>()
                .AddScoped<IContentLoader<RpnDocFlow>, ContentLoader>()
                .AddSingleton<ICache<RpnDocFlow>, RpnCache>();
        }

        private static IServiceCollection AddSupportService(this IServiceCollection serviceCollection)
        {
            return serviceCollection
                .AddScoped<IDbOperation<RpnDocFlow>, DbOperation>();
        }
    }
}
