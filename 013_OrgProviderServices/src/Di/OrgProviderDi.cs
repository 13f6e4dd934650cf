/*
 * Registers the organization provider and ListOfOrgController as scoped services and returns the
 * same collection so registrations can be chained.
 */
using Microsoft.Extensions.DependencyInjection;
using OrgProvider.Interface;
using Router.OrgProvider;

namespace OrgProvider.Services.Di
{
    public static class OrgProviderDi
    {
        public static IServiceCollection AddOrgProvider(this IServiceCollection serviceCollection)
        {
            serviceCollection.AddScoped<IOrgProvider, Services.OrgProvider>().AddScoped<ListOfOrgController>();

            return serviceCollection;
        }
    }
}
