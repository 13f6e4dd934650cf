/*
 * Registers the Social Fund screen's services in the dependency container. Every service is
 * scoped, so one instance serves a whole scope. Each generic interface is closed over
 * SocFundDocFlow, which lets the shared controller bases resolve the Social Fund implementations.
 */
using CommonHandler.Interface.ContentLoader;
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Microsoft.Extensions.DependencyInjection;
using Services.Shared.Interfaces;
using Services.Shared.Interfaces.Generics;
using SocFund.Services.Models;

namespace SocFund.Services
{
    /// <summary>
    /// Holds the container setup for the Social Fund services as an extension method.
    /// </summary>
    public static class Di
    {
        /// <summary>
        /// Сервисы экрана Соцфонда; порядок транзакций отдела находит фабрика порядков среди ITransactionOrder
        /// </summary>
        public static IServiceCollection AddSocFundService(this IServiceCollection serviceCollection)
        {
            // Returns the same collection so further registrations can be chained; registering an
            // interface again adds a second registration instead of replacing the first.
            return serviceCollection
                .AddScoped<IDbOperation<SocFundDocFlow>, DbOperation>()
                .AddScoped<ITransactionOrder, SocFundTransactionOrder>()
                .AddScoped<IDocFlowShortInfoCollector<SocFundDocFlow>, DocFlowShortInfoCollector>()
                .AddScoped<IDocFlowListCollector<SocFundDocFlow, SocFundDocFlowItem>, DocFlowListCollector>()
                .AddScoped<ITransactionCollector<SocFundDocFlow>, TransactionCollector>()
                .AddScoped<IDownloadContentDescFetcher<SocFundDocFlow>, DownloadContentDescFetcher>()
                .AddScoped<IGroupCollector<SocFundDocFlow>, GroupCollector>()
                .AddScoped<IContentPreFetcher<SocFundDocFlow>, ContentPreFetcher>()
                .AddScoped<IContentPreparer<SocFundDocFlow>, ContentPreparer>()
                .AddScoped<IContentLoader<SocFundDocFlow>, ContentLoader>();
        }
    }
}
