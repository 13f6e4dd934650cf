/*
 * Registers the FSS services with the dependency injection container through a single public
 * extension, AddFssService, which chains the support and fetch registrations. Most services are
 * scoped, so each scope gets its own instance. The cache and the certificate cache are singletons,
 * so the data they hold is shared across scopes for the container's lifetime.
 */
using CommonHandler.Interface.ContentLoader;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using EdoHandler.Regulations.Handlers.UserRequests.Departments.Base.Interfaces;
using Fss.Services.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Router.Shared.Support;
using Services.Shared.Interfaces;
using Services.Shared.Interfaces.Generics;

namespace Fss.Services
{
    public static class Di
    {
        /// <summary>
        /// Support services are registered before fetch services. Each helper returns the same
        /// collection, so the calls chain.
        /// </summary>
        public static IServiceCollection AddFssService(this IServiceCollection serviceCollection)
        {
            return serviceCollection
                .AddSupportService()
                .AddFetchService()
                ;
        }

        /// <summary>
        /// Maps each FSS fetch interface to its FSS implementation. FssCache and
        /// CertificateCacheService are singletons because they hold state that must outlive a
        /// single scope.
        /// </summary>
        private static IServiceCollection AddFetchService(this IServiceCollection serviceCollection)
        {
            return serviceCollection
                .AddScoped<IDocFlowShortInfoCollector<FssDocFlow>, DocFlowShortInfoCollector>()
                .AddScoped<IDocFlowListCollector<FssDocFlow, Fss.Services.Models.FssDocFlowItem>, DocFlowListCollector>()
                .AddScoped<ITransactionCollector<FssDocFlow>, TransactionCollector>()
                .AddScoped<IDownloadContentDescFetcher<FssDocFlow>, DownloadContentDescFetcher>()
                .AddScoped<IGroupCollector<FssDocFlow>, GroupCollector>()
                .AddScoped<IContentPreFetcher<FssDocFlow>, ContentPreFetcher>()
                .AddScoped<IContentPreparer<FssDocFlow>, ContentPreparer>()
                .AddScoped<IContentLoader<FssDocFlow>, ContentLoader>()
                .AddScoped<IChildrenDocFlowCollector<FssDocFlow>, FssChildrenDocFlowCollector>()
                .AddSingleton<ICache<FssDocFlow>, FssCache>()
                .AddSingleton<ICertificateCacheService<FssDocFlow>, CertificateCacheService>()
                ;
        }

        /// <summary>
        /// Registers the FSS database operation, the notice and TC300 loaders, the request-check
        /// and requirement-link services, and appends FssErrorHandler to the error handling.
        /// </summary>
        private static IServiceCollection AddSupportService(this IServiceCollection serviceCollection)
        {
            return serviceCollection
                .AddScoped<IDbOperation<FssDocFlow>, DbOperation>()
                .AddScoped<IFssNoticeContentLoader, FssNoticeContentLoader>()
                .AddScoped<IFssTC300ContentLoader, FssTC300ContentLoader>()
                .AddScoped<IFssResponseRequestCheckPrepareService, FssResponseRequestCheckPrepareService>()
                .AddScoped<IFssRequirementAnswerLinkCreator, FssRequirementAnswerLinkCreator>()
                .AppendErrorHandler<FssErrorHandler>()
                ;
        }
    }
}
