/*
 * Registers this library's services on an IServiceCollection through one AddHelpers call. XML
 * serialization is registered as singletons, so one serializer cache is shared by the whole
 * application. Temp, dispose and archive services are scoped, so each scope gets one TempManager
 * and DisposeManager, whose temp files and streams are released when the scope is disposed.
 */
using Microsoft.Extensions.DependencyInjection;

using ZalneTro.Abstractions.Archive;
using ZalneTro.Abstractions.Archive.Factory;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;

using ZalneTro.Helpers.Archive;
using ZalneTro.Helpers.Archive.Factory;
using ZalneTro.Helpers.Temp;
using ZalneTro.Helpers.Xml;

namespace ZalneTro.Helpers
{
    public static class ServiceRegistration
    {
        public static IServiceCollection AddHelpers(this IServiceCollection serviceCollection)
        {
            return serviceCollection.AddTempManagers().AddArchiveManagers().AddXmlSupportInterface();
        }
        
        private static IServiceCollection AddXmlSupportInterface(this IServiceCollection serviceCollection)
        {
            return serviceCollection.AddSingleton<IXmlSerializerCache, XmlSerializerCache>()
                .AddSingleton<IXmlWithCacheSerializer, XmlWithCacheSerializer>();
        }

        private static IServiceCollection AddArchiveManagers(this IServiceCollection serviceCollection)
        {
            return serviceCollection.AddScoped<IArchiveFactory, ArchiveFactory>()
                .AddScoped<IArchiveUnpackerLite, ArchiveUnpackerLite>();
        }

        private static IServiceCollection AddTempManagers(this IServiceCollection serviceCollection)
        {
            // TempManager also needs ITempFldOperator and ILogger<TempManager>; AddHelpers does
            // not add them, so the host must.
            return serviceCollection.AddScoped<ITempManager, TempManager>()
                .AddScoped<IDisposeManager, DisposeManager>();
        }
    }
}
