/*
 * Adds an error processor to the service collection and returns the same collection so calls can
 * be chained.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Router.Interfaces.ErrorProcessing;

namespace Router.Shared.Support
{
    public static class DiExtension
    {
        public static IServiceCollection AppendErrorHandler<T>(this IServiceCollection serviceCollection)
            where T : class, ICustomErrorProcessor
        {
            // TryAddEnumerable keeps distinct processor types side by side but skips a second
            // registration of the same T, so each type is registered only once.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Singleton<ICustomErrorProcessor, T>());
            return serviceCollection;
        }
    }
}
