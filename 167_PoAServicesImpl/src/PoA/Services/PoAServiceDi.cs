/*
 * Registers the power-of-attorney services in a dependency-injection container. AddPoAServices
 * first adds the scoped implementations in one fluent chain. It then adds the format providers
 * through AddFormatProviderEnumerable and calls AddAutoMapper. Last, it appends an enumerable
 * singleton for the EDO status descriptor dependency. The same collection is returned, so the call
 * can be chained at startup.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using PoA.Interface.Mapper;
using PoA.Interface.Operations;
using PoA.Interface.Operations.EdoStatusDetector;
using PoA.Interface.Operations.EdoStatusDetector.Sup;
using PoA.Interface.StorageAdapter;
using PoA.Mapper;
using PoA.Services.Impl;
using PoA.Services.Impl.FormatProvider;
using PoA.Services.Impl.FormatProvider.Impl;
using PoA.Services.Impl.Operations;
using PoA.Services.Impl.Operations.BasedOn;
using PoA.Services.Impl.Operations.Sup;

// ReSharper disable CheckNamespace
// ReSharper disable IdentifierTypo
// ReSharper disable StringLiteralTypo
// ReSharper disable CommentTypo

namespace PoA.Services
{
    public static class PoAServiceDi
    {
        public static IServiceCollection AddPoAServices(this IServiceCollection serviceCollection)
        {
            // Each AddScoped gives one instance per scope. If the same interface is registered
            // again later, a single-service resolve gets the last registration.
            serviceCollection
                .AddScoped<IPoAStorageAdapter, PoAStorageAdapter>()
                .AddScoped<IOutDataMapper, Mapper.Manual.OutDataMapper>()
                .AddScoped<IPoAStorageAdapterInternal, PoAStorageAdapterInternal>()
                .AddScoped<IPoAEdoStatusDbUpdater, PoAEdoStatusDbUpdater>()
                .AddScoped<IEdoStatusDescFactory, EdoStatusDescFactory>()
                .AddScoped<IFormatProviderFactory, FormatProviderFactory>()
                .AddScoped<IBasedOnCreator, BasedOnCreator>()
                .AddScoped<IBasedOnGenerator, BasedOnGenerator>()
                .AddScoped<IPoACreation, PoACreation>()
                .AddScoped<IPoADocLoadFromImportLoader, PoADocLoadFromImportLoader>()
                .AddScoped<IPoAEditorPrepared, PoAEditorPrepared>()
                .AddFormatProviderEnumerable()
                .AddAutoMapper();
            // TryAddEnumerable skips a service and implementation pair that is already registered,
            // so calling AddPoAServices twice does not duplicate this entry. Other
            // IEdoStatusDescDep implementations can still sit beside it and be resolved as an
            // IEnumerable.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Singleton<IEdoStatusDescDep, EdoStatusDescFns>());
            return serviceCollection;
        }

        private static IServiceCollection AddFormatProviderEnumerable(this IServiceCollection serviceCollection)
        {
            // All four providers share one interface, so a consumer can resolve
            // IEnumerable<IFormatProviderBaseFormatType>. TryAddEnumerable keeps any one
            // implementation from appearing twice.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Singleton<IFormatProviderBaseFormatType, OnDov502FormatProvider>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Singleton<IFormatProviderBaseFormatType, NoDover503FormatProvider>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Singleton<IFormatProviderBaseFormatType, OnDov502RefTypeFormatProvider>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Singleton<IFormatProviderBaseFormatType, OnDovel501FormatProvider>());
            return serviceCollection;
        }
    }
}
