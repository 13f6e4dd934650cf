/*
 * Registers the cache operator as a singleton, so one CacheOperator instance and the dependencies
 * it was built with serve the whole container.
 */
namespace OnlineMkProxy.CacheOperator.Di
{
    using Microsoft.Extensions.DependencyInjection;
    using OnlineMkProxy.CacheOperator.Interfaces;

    public static class CacheOperatorDepReg
    {
        public static IServiceCollection AddCacheOperator(this IServiceCollection serviceCollection)
        {
            return serviceCollection.AddSingleton<ICacheOperator, CacheOperator>();
        }
    }
}
