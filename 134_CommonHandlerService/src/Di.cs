/*
 * Registers the certificate loader, the package extraction services and the doc-flow status report
 * generator, all with scoped lifetime, through the single public AddCommonHandler extension.
 */
using CommonHandler.Interface.ContentLoader;
using CommonHandler.Interface.DocCircInfo;
using CommonHandler.Service.ContentLoader;
using CommonHandler.Service.DocCircInfo;
using Microsoft.Extensions.DependencyInjection;

namespace CommonHandler.Service
{
    public static class Di
    {
        public static IServiceCollection AddCommonHandler(this IServiceCollection serviceCollection)
        {
            return serviceCollection.AddLoader();
        }

        private static IServiceCollection AddLoader(this IServiceCollection serviceCollection)
        {
            // докУБР
            serviceCollection.AddScoped<ICertLoader, CertLoader>();
            // PackageFileExtractor receives the scoped ICommonPackageExtractor; its other
            // constructor dependencies are not registered by this method.
            serviceCollection.AddScoped<ICommonPackageExtractor, CommonPackageExtractor>()
                .AddScoped<IPackageFileExtractor, PackageFileExtractor>();

            // инфо о статусе до
            serviceCollection.AddScoped<IDocCircInfoGenerator, DocCircInfoGenerator>();

            return serviceCollection;
        }
    }
}
