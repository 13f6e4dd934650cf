using Microsoft.Extensions.DependencyInjection;

namespace WebModule.Tests
{
    /// <summary>
    /// Builds a container the way the web module's start does: logging plus the registrations under test.
    /// </summary>
    internal static class Services
    {
        public static ServiceProvider Build(System.Action<IServiceCollection> register)
        {
            var services = new ServiceCollection().AddLogging();
            register(services);
            return services.BuildServiceProvider();
        }
    }
}
