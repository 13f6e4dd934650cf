/*
 * Registers the conversion and removal pipelines in the dependency container. Data access and the
 * two converters are scoped, while the factory and settings are singletons shared by every
 * consumer. The singleton factory reaches the scoped converters by opening its own scopes. Hosted
 * workers start with the host. Each extension returns the same collection, so calls can be
 * chained.
 */
using EdoConverter.BackgroundService;
using EdoConverter.BackgroundService.FssEdoRemoverWorker;
using EdoConverter.Converters;
using EdoConverter.FssEdoRemove;
using EdoConverter.Interfaces;
using EdoConverter.Services;

using Microsoft.Extensions.DependencyInjection;

namespace EdoConverter
{
    public static class Di
    {
        public static IServiceCollection AddEdoConverterServices(this IServiceCollection provider)
        {
            return provider
                .AddScoped<IConverterDataService, ConverterDataService>()
                .AddScoped<IEdoConverter<Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel.CyrovelDocFlow>, CyrovelConverter>()
                .AddScoped<IEdoConverter<Db.Interfaces.Entities.MainDb.DocFlows.Fss.FssDocFlow>, FssConverter>()
                .AddSingleton<IConverterFactory, ConverterFactory>()
                .AddSingleton<IConverterSettings, ConverterSettings>()
                .AddHostedService<CyrovelEdoConverterWorker>()
                .AddHostedService<FssEdoConverterWorker>();
        }

        /// <summary>
        /// Separate from the converter setup, so a host can run removal without conversion or the
        /// reverse.
        /// </summary>
        public static IServiceCollection AddEdoRemoverServices(this IServiceCollection provider)
        {
            return provider
                .AddScoped<IFssEdoRemover, FssEdoRemover>()
                .AddHostedService<FssEdoRemoverWorker>();
        }
    }
}
