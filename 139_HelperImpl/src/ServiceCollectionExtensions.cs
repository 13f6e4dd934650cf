/*
 * Registers this library's helpers with the dependency injection container: the temp-file and
 * dispose managers per scope, the XML serializer cache and serializer once per application, plus
 * the stream provider from StreamProvider.NetImpl.
 */
using Helper.Impl.Temp;
using Helper.Impl.Xml;
using Helper.Interface.Temp;
using Helper.Interface.Xml;
using Microsoft.Extensions.DependencyInjection;
using StreamProvider.NetImpl;

namespace Helper.Impl
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Добавляет внутренние хэлперы
        /// </summary>
        /// <param name="serviceCollection"></param>
        public static IServiceCollection AddInternalHelpers(this IServiceCollection serviceCollection)
        {
            // Both managers are scoped, so the TempManager of one scope gets that scope's
            // DisposeManager and the streams registered in it.
            return serviceCollection.AddScoped<ITempManager, TempManager>()
                .AddScoped<IDisposeManager, DisposeManager>()
                .AddXmlSupportInterface()
                .AddStreamNetProvider();
        }

        /// <summary>
        /// Подключает возможность работы с сериализацией Xml
        /// </summary>
        /// <param name="serviceCollection"></param>
        /// <returns></returns>
        private static IServiceCollection AddXmlSupportInterface(this IServiceCollection serviceCollection)
        {
            // As singletons, one serializer cache is shared by every scope and thread, which is
            // why the cache takes a lock.
            return serviceCollection.AddSingleton<IXmlSerializerCache, XmlSerializerCache>()
                .AddSingleton<IXmlWithCacheSerializer, XmlWithCacheSerializer>();
        }
    }
}
