/*
 * Registers ListController as a singleton, so one instance and its injected repository live as
 * long as the root service provider.
 */
using Microsoft.Extensions.DependencyInjection;
using Router.SocFund.Controllers;

namespace Router.SocFund
{
    public static class SocFundRouterServiceExtensions
    {
        public static IServiceCollection AddSocFundRouter(this IServiceCollection serviceCollection)
        {
            return serviceCollection.AddSingleton<ListController>();

        }
    }
}
