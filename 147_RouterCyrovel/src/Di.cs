/*
 * Registers ListController as a singleton in the given service collection.
 */
using Microsoft.Extensions.DependencyInjection;
using Router.Cyrovel.Controllers;

namespace Router.Cyrovel
{
    public static class Di
    {
        public static IServiceCollection AddCyrovelRouter(this IServiceCollection serviceCollection)
        {
            // Returning the collection lets callers chain further registrations.
            return serviceCollection
                .AddSingleton<ListController>();
        }
    }
}
