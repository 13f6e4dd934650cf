/*
 * Registers HashSha256Service as the IHashService implementation in a Microsoft dependency
 * injection service collection.
 */
using HashService.Abstraction;
using Microsoft.Extensions.DependencyInjection;

namespace HashService.Sha256.Di.Microsoft.Di;

public static class RegHashOperator
{
    /// <summary>
    /// Singleton lifetime gives one shared instance per built provider; returning the collection
    /// lets registration calls chain.
    /// </summary>
    public static IServiceCollection AddSha256HashService(this IServiceCollection serviceCollection)
        => serviceCollection.AddSingleton<IHashService, HashSha256Service>();
}
