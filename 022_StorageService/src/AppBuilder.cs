/*
 * Registers the application and a Firebird-backed storage in the dependency container, then
 * resolves the application using the executing assembly's simple name as its key.
 */
using Common.Interfaces;
using DepInj.Interfaces;
using Storage.Firebird;
using Storage.Interfaces.Base;

namespace Storage.Service
{
    public static class AppBuilder
    {
        public static IManagedApp Build(IServiceCollection services)
        {
            // Registrations precede Resolve because building Application requires an IStorage in
            // its constructor.
            return services.AddSingleton<IManagedApp, Application>(Name)
                .AddFbStorage()
                .Resolve<IManagedApp>(Name);
        }

        private static IServiceCollection AddFbStorage(this IServiceCollection collection)
        {
            return collection.AddSingleton<IStorage, FbStorage>();
        }

        public static string Name { get; } = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
    }
}
