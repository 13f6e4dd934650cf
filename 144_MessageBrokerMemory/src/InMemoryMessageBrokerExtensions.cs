/*
 * Registers one singleton in-memory broker with dependency injection; the IMessageBroker and
 * IMessageBrokerOperator registrations resolve that same instance, so all consumers share its
 * topic queues.
 */
using Microsoft.Extensions.DependencyInjection;
using MessageBroker.Interface;

namespace MessageBroker.Memory
{
    public static class InMemoryMessageBrokerExtensions
    {
        public static IServiceCollection AddInMemoryMessageBroker(this IServiceCollection serviceCollection)
        {
            return serviceCollection.AddSingleton<MessageBroker>()
                                    .AddSingleton<IMessageBroker>(q => q.GetService<MessageBroker>()!)
                                    .AddSingleton<IMessageBrokerOperator>(q => q.GetService<MessageBroker>()!);
        }
    }
}
