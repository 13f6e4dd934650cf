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
                // Made on first use: its class loads the WPF types of the view models, which a machine without WPF
                // lacks, so the module starts there while its windows do not open.
                .AddSingleton<View.Factory.Interfaces.IViewModelFactory>(provider => new Factory.ViewModelFactory(provider));
        }
    }
}
