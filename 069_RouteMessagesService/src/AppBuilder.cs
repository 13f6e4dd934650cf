/*
 * Registers the application under the executing assembly's name, the message router and five named
 * routing strategies as singletons, then resolves the application from the container. Build chains
 * the private extensions so that every registration is complete before the resolve call runs.
 */
using System.Reflection;
using Common.Interfaces;
using DepInj.Interfaces;
using RouteMessages.Interfaces;
using RouteMessages.Interfaces.Base;
using RouteMessages.Strategies;

namespace RouteMessages.Service
{
    public static class AppBuilder
    {
        public static IManagedApp Build(IServiceCollection services)
        {
            // Name is both the registration key and the lookup key, so the resolve finds exactly
            // the application registered above.
            return services
                .AddSingleton<IManagedApp, Application>(Name)
                .AddRouter()
                .Resolve<IManagedApp>(Name);
        }

        private static IServiceCollection AddRouter(this IServiceCollection collection)
        {
            return 
                collection
                    .AddSingleton<IRouteMessage, RouteMessage>()
                    .AddStrategy();
        }

        private static IServiceCollection AddStrategy(this IServiceCollection collection)
        {
            // All five strategies share IRouterStrategy and differ only by their string key, which
            // is what separates the implementations.
            return collection
                .AddSingleton<IRouterStrategy, Strategies.WithShowUser.InputTrans>("InputTransWithShow")
                .AddSingleton<IRouterStrategy, Strategies.WithShowUser.OutTrans>("OutTransWithShow")
                .AddSingleton<IRouterStrategy, Strategies.WithNotShowUser.InputTrans>("InputTransNotShow")
                .AddSingleton<IRouterStrategy, Strategies.WithNotShowUser.OutTrans>("OutTransNotShow")
                .AddSingleton<IRouterStrategy, ErrorInputTrans>("ErrorInputTrans");
        }

        /// <summary>
        /// Computed once when the class is first used, from the assembly's own name.
        /// </summary>
        public static string Name { get; } = Assembly.GetExecutingAssembly().GetName().Name;
    }
}
