/*
 * Registers HashSha256Service as the singleton implementation of IHashService on a service
 * collection, through a chainable extension method.
 */
using DepInj.Interfaces;
using HashService.Abstraction;

namespace HashService.Sha256.Di.Unity.Di
{
    public static class ReghashOperator
    {
        public static IServiceCollection AddSha256HashService(this IServiceCollection serviceCollection)
        {
            return serviceCollection.AddSingleton<IHashService, HashSha256Service>();
        } 
    }
}
