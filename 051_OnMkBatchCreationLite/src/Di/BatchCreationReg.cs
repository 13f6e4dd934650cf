/*
 * Registers BatchCreatorLite as one shared IBatchCreatorLite instance and returns the collection
 * so registrations can be chained.
 */
using Microsoft.Extensions.DependencyInjection;
using OnMkBatchCreationLite.Interface;

namespace OnMkBatchCreationLite.Di
{
    public static class BatchCreationReg
    {
        public static IServiceCollection AddLiteBatchCreator(this IServiceCollection serviceCollection)
        {
            return serviceCollection.AddSingleton<IBatchCreatorLite, BatchCreatorLite>();
        }
    }
}
