/*
 * Adds the online worker's registrations to the collection, then MkQueueService as a hosted
 * service, and returns the same collection for chaining.
 */
using MessageBroker.WorkerService;
using Microsoft.Extensions.DependencyInjection;

namespace MK.Queue.Operator
{
    public static class ProxyWorkerExtensions
    {
        public static IServiceCollection AddMkProxyWorker(this IServiceCollection serviceCollection)
        {
            return Mk.Online.OnlineWorkerExtensions.AddMkOnlineWorker(serviceCollection)
                              .AddHostedService<MkQueueService>();
        }
    }
}
