/*
 * Registers the gzip and zip operators as singletons in a dependency injection container, so one
 * instance of each serves every consumer. Each method returns the same collection so calls can be
 * chained.
 */
using Helper.Interfaces.Zip;
using Microsoft.Extensions.DependencyInjection;

namespace Helper.Zip.DepInj
{
    public static class RegZipDependency
    {
        public static IServiceCollection AddGzipOperations(this IServiceCollection collection)
        {
            collection.AddSingleton<Helper.Module.Interfaces.IGzipModuleOperator, GzipOperator>();

            return collection;
        }

        public static IServiceCollection AddZipOperations(this IServiceCollection collection)
        {
            collection.AddSingleton<IZipOperator, ZipOperator>();

            return collection;
        }

        /// <summary>
        /// Registers both operators at once by calling the two methods above, gzip first.
        /// </summary>
        public static IServiceCollection AddZipOperators(this IServiceCollection collection)
        {
            collection.AddGzipOperations();
            collection.AddZipOperations();

            return collection;
        }
    }
}
