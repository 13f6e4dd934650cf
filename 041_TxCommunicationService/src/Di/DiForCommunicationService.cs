/*
 * Registers the statistics sender in the service container as one shared ITxStatSendService
 * instance for the whole application.
 */
using DepInj.Interfaces;
using TxCommunicationService.Interfaces;

namespace TxCommunicationService.Di
{
    public static class DiForCommunicationService
    {
        /// <summary>
        /// Delegates entirely to AddTxStatService and returns the same collection, so calls can be
        /// chained.
        /// </summary>
        public static IServiceCollection AddTxCommunicationService (this IServiceCollection serviceCollection)
        {
            return serviceCollection.AddTxStatService();
        }

        public static IServiceCollection AddTxStatService(this IServiceCollection serviceCollection)
        {
            return serviceCollection.AddSingleton<ITxStatSendService, TxStatSendService>();
        }
    }
}
