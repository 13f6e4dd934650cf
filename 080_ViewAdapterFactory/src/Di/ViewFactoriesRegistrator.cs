using Microsoft.Extensions.DependencyInjection;

namespace View.Adapter.Factory.Di
{
    public static class ViewFactoriesRegistrator
    {
        /// <summary>
        /// Both factories are singletons, so the provider they receive is the root one, and view
        /// model dependencies resolve from it.
        /// </summary>
        public static IServiceCollection AddViewGenerators(this IServiceCollection serviceCollection)
        {
            return serviceCollection
                .AddSingleton<View.Factory.Interfaces.IViewFactory, Factory.ViewFactory>()
                .AddSingleton<View.Factory.Interfaces.IViewModelFactory, Factory.ViewModelFactory>();
        }
    }
}
