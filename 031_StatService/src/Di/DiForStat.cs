/*
 * Registers the statistics pipeline as singletons. AddStat adds the common operator, then chains
 * the collector registrations and the serialization and send-preparation helpers onto the same
 * collection, and returns that collection so callers can keep chaining.
 */
using DepInj.Interfaces;
using StatService.Interfaces;
using StatService.Interfaces.Base;
using StatService.Interfaces.Support;
using StatService.StatCollector;
using StatService.StatCollector.DataBase;
using StatService.Support;

namespace StatService.Di
{
    public static class DiForStat
    {
        public static IServiceCollection AddStat(this IServiceCollection serviceCollection)
        {
            return serviceCollection.AddSingleton<IStatCommonOperator, StatCommonOperator>()
                                    .InitStatProvider()
                                    .InitSupportService();
        }

        private static IServiceCollection InitStatProvider(this IServiceCollection serviceCollection)
        {
            // StatCollector takes its providers as an IEnumerable<IStatBaseCollector>. The
            // provider below is registered under the key "OnlineMKStat".
            return serviceCollection.AddSingleton<IStatCollector, StatCollector.StatCollector>()
                //Перетанцовка разных провайдеров статистики
                                    .AddSingleton<IStatBaseCollector, OnlineMkDbStatCollector>("OnlineMKStat");
        }

        private static IServiceCollection InitSupportService(this IServiceCollection serviceCollection)
        {
            return serviceCollection.AddSingleton<IStatSerializationHelper, StatSerializationHelper>()
                                    .AddSingleton<IPrepareStatToSend, PrepareStatToSend>();
        }
    }
}
