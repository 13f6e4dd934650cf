/*
 * Registers a TxBackgroundService implementation type as a singleton in the service collection.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace BackgroundService.Interfaces
{
    public static class DiExtention
    {
        public static IServiceCollection AddTxBackService<T>(this IServiceCollection serviceCollection)
            where T : class, ITxBackgroundService
        {
            // Adding the same T twice is skipped; different types accumulate under the interface.
            serviceCollection.TryAddEnumerable( ServiceDescriptor.Singleton<ITxBackgroundService, T>());
            return serviceCollection;
        }
    }
}
