/*
 * Registers the statistics sender in a service collection. AddTxCommunicationService only
 * delegates to AddTxStatService, so both give the same registration.
 */
using Microsoft.Extensions.DependencyInjection;

using TxCommunicationService.Interfaces;

// ReSharper disable once CheckNamespace
namespace TxCommunicationService.Di
{
    public static class DiForCommunicationService
    {
        public static IServiceCollection AddTxCommunicationService(this IServiceCollection serviceCollection)
        {
            return serviceCollection.AddTxStatService();
        }

        public static IServiceCollection AddTxStatService(this IServiceCollection serviceCollection)
        {
            // As a singleton, every consumer shares one sender and therefore its cached
            // HttpClient.
            return serviceCollection.AddSingleton<ITxStatSendService, TxStatSendService>();
        }
    }
}
