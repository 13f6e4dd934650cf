/*
 * Registers the router, its result factory, error processor, handler activator and
 * WindowController as singletons, and returns the same collection so registration calls can chain.
 */
using Microsoft.Extensions.DependencyInjection;
using Router.Base.ErrorHandler;
using Router.Interfaces;
using Router.Interfaces.ErrorProcessing;
using Router.RouteHandler;
using Router.Shared;

namespace Router.Base
{
    public static class Di
    {
        public static IServiceCollection AddRouter(this IServiceCollection serviceCollection)
        {
            return serviceCollection
                .AddSingleton<IRouter, RouterBase>()
                .AddSingleton<IHandlerResultFactory, HandlerResultFactory>()
                .AddSingleton<IHandleErrorProcessor, HandleErrorProcessor>()
                .AddSingleton<IHandlerActivator, HandlerActivator>()
                .AddSingleton<WindowController>();
        }
    }
}
