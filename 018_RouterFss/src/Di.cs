/*
 * Adds the FSS router to DI by registering ListController alone, as one shared instance.
 */
using Microsoft.Extensions.DependencyInjection;
using Router.Fss.Controllers;

namespace Router.Fss
{
    public static class Di
    {
        public static IServiceCollection AddFssRouter(this IServiceCollection serviceCollection)
        {
            return serviceCollection.AddSingleton<ListController>();
        }
    }
}
