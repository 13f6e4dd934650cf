/*
 * Registers the framework memory cache and a single shared InMemoryLocalCacheProvider as
 * ILocalCacheProvider, so every consumer sees the same cache.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Cache.InMemory
{
    public static class ServiceCollectionCacheExtensions
    {
        public static IServiceCollection AddCacheProvider(this IServiceCollection serviceCollection) =>
            serviceCollection
                .AddMemoryCache()
                .AddSingleton<Interfaces.ILocalCacheProvider, InMemoryLocalCacheProvider>();
    }
}
