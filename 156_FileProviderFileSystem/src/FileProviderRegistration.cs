/*
 * Registers the file-system provider as the app's IFileProvider.
 */
using Microsoft.Extensions.DependencyInjection;

namespace FileProvider.FileSystem
{
    public static class FileProviderRegistration
    {
        public static IServiceCollection AddFileProvider(this IServiceCollection serviceCollection)
        {
            // One instance serves the application's whole lifetime.
            serviceCollection.AddSingleton<Interfaces.IFileProvider, FileProvider>();
            return serviceCollection;
        }
    }
}
