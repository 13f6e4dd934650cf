/*
 * Registers the statistics pipeline in a service collection as singletons: the common operator
 * that runs a pass, the collector that walks every registered IStatBaseCollector, the one source
 * registered here, and the serialization and send-preparation helpers.
 */
using Microsoft.Extensions.DependencyInjection;
using StatService.Net.Interfaces;
using StatService.Net.Interfaces.Support;
using StatService.Net.StatCollector;
using StatService.Net.StatCollector.DataBase;
using StatService.Net.Support;


namespace StatService.Net.Di
{
    public static class DiForStat
    {
        public static IServiceCollection AddStat(this IServiceCollection serviceCollection)
        {
            return serviceCollection.AddSingleton<IStatCommonOperator, StatCommonOperator>().InitStatProvider().InitSupportService();
        }

        private static IServiceCollection InitStatProvider(this IServiceCollection serviceCollection)
        {
            // StatCollector receives all IStatBaseCollector registrations as an enumerable, so
            // another source is added with another AddSingleton here.
            return serviceCollection.AddSingleton<IStatCollector, StatCollector.StatCollector>().AddSingleton<Interfaces.Base.IStatBaseCollector, OnlineMkDbStatCollector>();
        }

        private static IServiceCollection InitSupportService(this IServiceCollection serviceCollection)
        {
            return serviceCollection.AddSingleton<IStatSerializationHelper, StatSerializationHelper>().AddSingleton <IPrepareStatToSend, PrepareStatToSend>();
        }
    }
}
