/*
 * Registers both PoA workers as hosted services, so the host starts PoAFromOsLoader and
 * PoADbStatusScanner alongside the application.
 */
using Microsoft.Extensions.DependencyInjection;

namespace PoA.BackgroundService
{
    public static class BackgroundServiceRegistration
    {
        public static IServiceCollection AddPoABackServices(this IServiceCollection serviceCollection)
        {
            return serviceCollection
                .AddHostedService<PoAFromOsLoader>()
                .AddHostedService<PoADbStatusScanner>();
        }
    }
}
