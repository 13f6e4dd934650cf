/*
 * Registers the packing service's components in the supplied collection and returns its entry
 * point. Build adds the application keyed by the assembly name, along with the packer,
 * document-preparation and FSS packing implementations. It then resolves the application with that
 * same key as the last step of the chain.
 */
using System.Reflection;
using Common;
using Common.Interfaces;
using DepInj.Interfaces;
using PackContainer.Dep;
using PackContainer.Interfaces;
using PackContainer.Interfaces.Support;
using PackContainer.Support;

namespace PackContainer.Service
{
    public static class AppBuilder
    {
        public static IManagedApp Build(IServiceCollection services)
        {
            return services
                .AddSingleton<IManagedApp, Application>(Name)
                .AddUnpacker()
                .AddFssUnpacker()
                .Resolve<IManagedApp>(Name);
        }

        private static IServiceCollection AddUnpacker(this IServiceCollection collection)
        {
            return collection
                .AddSingleton<ICreatePack, Packer>()
                .AddSingleton<IPrepareDoc, PrepareDoc>();
        }

        private static IServiceCollection AddFssUnpacker(this IServiceCollection collection)
        {
            return collection
                .AddSingleton<ICreatePackDep, CreatePackFss>();
        }

        /// <summary>
        /// The executing assembly's simple name is the key for both registering and resolving the
        /// application, so the two keys always match.
        /// </summary>
        public static string Name { get; } = Assembly.GetExecutingAssembly().GetName().Name;
    }
}
