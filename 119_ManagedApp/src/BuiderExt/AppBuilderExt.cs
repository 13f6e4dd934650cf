/*
 * Extension methods that register groups of shared services on the DI collection; each returns the
 * same collection so AppBuilder.Build can chain them.
 */
using FileProvider.DataBases.Firebird;
using FileProvider.FileSystem;
using FileProvider.Interfaces;
using FileProvider.Service;
using Helper.Module.Interfaces;
using Helper.Zip;
using MessageBroker.Interfaces;
using MessageBroker.Memory;
using TempFldOperator.Di;
using TempFldOperator.Interfaces.Settings.Impl;
using DepInj.Interfaces;

namespace ManagedApp.BuiderExt
{
    public static class AppBuilderExt
    {
        public static IServiceCollection InitTempFolderOperator(this IServiceCollection serviceCollection, string tempFolderPath)
        {
            var settings = new TempFldSettings()
            {
                TempFolderPath = tempFolderPath
            };

            return serviceCollection.AddTempFldOperator(settings);
        }

        /// <summary>
        /// Two IFileProviderInternal implementations are registered under the names "FileSystem"
        /// and "FB", so they stay distinguishable when resolved by name; the IFileProvider service
        /// is unnamed.
        /// </summary>
        public static IServiceCollection InitFileProvider(this IServiceCollection serviceCollection)
        {
            return serviceCollection
                .AddSingleton<IFileProviderInternal, FileProviderFileSystem>("FileSystem")
                .AddSingleton<IFileProviderInternal, FileProviderFireBird>("FB")
                .AddSingleton<IFileProvider, FileProvider.Service.FileProvider>();
        }

        public static IServiceCollection InitZipOperator(this IServiceCollection serviceCollection)
        {
            return serviceCollection
                .AddSingleton<IZipModuleOperator, ZipModuleOperator>()
                .AddSingleton<IGzipModuleOperator, GzipOperator>();
        }

        /// <summary>
        /// A singleton in-memory broker means every module built from this collection gets the same
        /// IMessageBroker instance, which is also the one Application uses to send close to all.
        /// </summary>
        public static IServiceCollection InitTransportAbstr(this IServiceCollection serviceCollection)
        {
            return serviceCollection
                .AddSingleton<IMessageBroker, MemMessageBroker>();
        }
    }
}
