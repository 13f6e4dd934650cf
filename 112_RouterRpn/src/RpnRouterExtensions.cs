using Microsoft.Extensions.DependencyInjection;
using Router.Rpn.Controllers;

namespace Router.Rpn
{
    /// <summary>
    /// Extend class
    /// </summary>
    public static class RpnRouterExtensions
    {
        /// <summary>
        /// Extend ServiceCollection
        /// </summary>
        /// <param name="serviceCollection"></param>
        /// <returns></returns>
        public static IServiceCollection AddRpnRouter(this IServiceCollection serviceCollection)
        {


            //Controllers

            serviceCollection.AddSingleton<ListController>();



            // Only ListController is added here, as a singleton, so one instance lives for the
            // app's lifetime; the collection is returned for chaining.
            return serviceCollection;
        }
    }
}
