using DepInj.Interfaces;
using Helper.Interfaces.Zip;

namespace Helper.Zip.Net4.DI
{
    /// <summary>
    /// The class, that must be registered in main module of program, if in modules dlls using DepInj-module.
    /// </summary>
    public static class RegZipDep
    {
        public static IServiceCollection AddGzipOperations(this IServiceCollection collection)
        {
            // Singletons: one instance is shared by every consumer of the container.
            return collection.AddSingleton<IGzipOperator, GzipOperator>();
        }

        public static IServiceCollection AddZipOperations(this IServiceCollection collection)
        {
            // ZipOperator needs an ITempFldOperator registered in the same container.
            return collection.AddSingleton<IZipOperator, ZipOperator>();
        }

        /// <summary>
        /// Registers both gzip and zip operators in one call.
        /// </summary>
        public static IServiceCollection AddZipOperators(this IServiceCollection collection)
        {
            return collection
                .AddGzipOperations()
                .AddZipOperations();
        }
    }
}
