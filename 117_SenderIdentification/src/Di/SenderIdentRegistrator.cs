/*
 * Extension method that registers the sender identification service as a singleton in the DI
 * container.
 */
using Microsoft.Extensions.DependencyInjection;
using SenderIdentification.Interfaces;

namespace SenderIdentification.Di
{
    public static class SenderIdentRegistrator
    {
        public static IServiceCollection AddSenderIdentService(this IServiceCollection serviceCollection)
        {
            // Returns the same collection so registrations can be chained.
            serviceCollection.AddSingleton<ISenderIdentificationService, SenderIdentification>();
            return serviceCollection;
        }
    }
}
