/*
 * Registers the shared services with the container. It adds one enumerable
 * IAdditionalDocInfoCreator, then chains scoped and singleton mappings on the same collection and
 * returns it for further chaining.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Services.Shared.Generics;
using Services.Shared.Interfaces;
using Services.Shared.Interfaces.Generics;

namespace Services.Shared
{
    public static class Di
    {
        public static IServiceCollection AddSharedService(this IServiceCollection serviceCollection)
        {
            // TryAddEnumerable skips this pair only when the same implementation is already
            // registered for the interface. Repeated calls therefore add no duplicate, while other
            // creators for the interface are kept.
            serviceCollection.TryAddEnumerable(ServiceDescriptor
                .Transient<IAdditionalDocInfoCreator, StatReportAdditionalDocInfoCreator>());

            return serviceCollection.AddScoped<IContentLoader, ContentLoaderBase>()
                .AddScoped<IContentPreparer, ContentPreparerBase>()
                .AddScoped<ITransactionOrder, TransactionOrderBase>()
                .AddSingleton<ITransactionOrderFactory, TransactionOrderFactory>()
                .AddSingleton<IMessagePreparer, MessagePreparerBase>()
                .AddScoped<ISignDataLoader, SignDataLoader>()
                .AddScoped<IAdditionalDocInfoCreatorFactory, AdditionalDocInfoCreatorFactory>()
                .AddScoped<IExportOsFile, ExportOsFile>()
                .AddScoped<IOnlineSprinterService, OnlineSprinterService>()
                .AddSingleton<IKeyValueCache, KeyValueCache>()
                .AddSingleton<ISpdul, Spdul>()
                ;
        }
    }
}
