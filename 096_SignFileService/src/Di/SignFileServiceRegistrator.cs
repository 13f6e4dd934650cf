/*
 * Registers SignFileService as the single shared ISignFileService implementation in the dependency
 * injection container and returns the collection for chaining.
 */
using Microsoft.Extensions.DependencyInjection;
using SignFileService.Interfaces;

namespace SignFileService.Di
{
    public static class SignFileServiceRegistrator
    {
        public static IServiceCollection AddSignFileService(this IServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton<ISignFileService, SignFileService>();
            return serviceCollection;
        }
    }
}
