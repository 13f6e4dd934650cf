/*
 * Registers the mappers in a dependency injection container. AddAutoMapper builds one AutoMapper
 * mapper from Auto.MappingProfile and adds it as a singleton. It then chains into AddPoAMapper,
 * which adds four IPoAMapperByType implementations and the IPoAMapper singleton. AddPoAMapper is
 * private, so callers only reach it through AddAutoMapper.
 */
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using PoA.Interface.Mapper;
using PoA.Mapper.Manual;
using PoA.Mapper.Manual.OnDov;

namespace PoA.Mapper
{
    public static class MappingDi
    {
        /// <summary>
        /// Добавляет automapper в контейнер зависимостей
        /// </summary>
        /// <param name="serviceCollection"></param>
        /// <returns></returns>
        public static IServiceCollection AddAutoMapper(this IServiceCollection serviceCollection)
        {
            // The configuration is built and the mapper created once, at registration time, so
            // every resolve of IMapper returns this same instance.
            IMapper mapper = new MapperConfiguration(expression => { expression.AddProfile<Auto.MappingProfile>(); })
                .CreateMapper();

            return serviceCollection
                    .AddSingleton(mapper)
                    .AddPoAMapper();
        }

        /// <summary>
        /// Добавляет пользовательские маперы
        /// </summary>
        /// <param name="serviceCollection"></param>
        /// <returns></returns>
        private static IServiceCollection AddPoAMapper(this IServiceCollection serviceCollection)
        {
            // TryAddEnumerable skips a pair of service and implementation type that is already
            // registered, so repeated calls add none of these four twice, while the distinct
            // implementations build up a collection of IPoAMapperByType.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Singleton<IPoAMapperByType, PoAMapperForOnDov502RefType>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Singleton<IPoAMapperByType, PoAMapperOnDov502>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Singleton<IPoAMapperByType, PoAMapperNoDover503>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Singleton<IPoAMapperByType, PoAMapperOnDovel501>());

            return serviceCollection.AddSingleton<IPoAMapper, PoAMapper>();
        }
    }
}
