/*
 * Registers the Cyrovel implementations of the shared service interfaces. AddCyrovelService is the
 * only public entry. It chains a support group, which holds DbOperation, and a fetch group, which
 * holds the cache, loaders, collectors and transaction order. Every service except the cache is
 * scoped, so each scope gets its own instances.
 */
using CommonHandler.Interface.ContentLoader;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Microsoft.Extensions.DependencyInjection;
using Cyrovel.Services.Models;
using Services.Shared.Generics;
using Services.Shared.Interfaces;
using Services.Shared.Interfaces.Generics;

namespace Cyrovel.Services
{
    /// <summary>
    /// The two group methods are private extensions, so outside code can only register the whole
    /// set.
    /// </summary>
    public static class Di
    {
        /// <summary>
        /// Entry point for the Cyrovel services. The order of the two groups does not change
        /// resolution, because they register different service types.
        /// </summary>
        public static IServiceCollection AddCyrovelService(this IServiceCollection serviceCollection)
        {
            // Each group method returns the collection it was given, which lets the calls chain.
            return serviceCollection
                .AddSupportService()
                .AddFetchService();
        }

        /// <summary>
        /// TransactionOrder is registered twice, once for each interface. These are separate scoped
        /// registrations, so within one scope the two interfaces resolve to two different
        /// TransactionOrder instances.
        /// </summary>
        private static IServiceCollection AddFetchService(this IServiceCollection serviceCollection)
        {
            // The cache is a singleton, so one CyrovelCache and its dictionary serve every scope
            // for the application's lifetime.
            return serviceCollection
                    .AddSingleton<ICache<CyrovelDocFlow>, CyrovelCache>()
                    .AddScoped<ITransactionOrder<CyrovelDocFlow>, TransactionOrder>()
                    .AddScoped<ITransactionOrder, TransactionOrder>()
                    .AddScoped<IContentLoader<CyrovelDocFlow>, ContentLoader>()
                    .AddScoped<IContentPreparer<CyrovelDocFlow>, ContentPreparer>()
                    .AddScoped<IContentPreFetcher<CyrovelDocFlow>, ContentPreFetcher>()
                    .AddScoped<IGroupCollector<CyrovelDocFlow>, GroupCollector>()
                    .AddScoped<IDownloadContentDescFetcher<CyrovelDocFlow>, DownloadContentDescFetcher>()
                    .AddScoped<ITransactionCollector<CyrovelDocFlow>, TransactionCollector>()
                    .AddScoped<IDocFlowListCollector<CyrovelDocFlow, CyrovelDocFlowItem>, DocFlowListCollector>()
                    .AddScoped<IDocFlowShortInfoCollector<CyrovelDocFlow>, DocFlowShortInfoCollector>()
                    ;
        }

        /// <summary>
        /// Holds only the database operation binding for Cyrovel doc flows.
        /// </summary>
        private static IServiceCollection AddSupportService(this IServiceCollection serviceCollection)
        {
            // Scoped, so DbOperation and the repository it receives share the request's scope.
            return serviceCollection
                .AddScoped<IDbOperation<CyrovelDocFlow>, DbOperation>();
        }
    }
}
