/*
 * Registers the three dictionary readers as singletons, so each reads its files once, on first
 * resolution, and every caller shares the loaded dictionaries.
 */
using Common.Interfaces;
using Common.Interfaces.MkDictionary;
using Common.MkHandler.DictionaryReader;
using Common.MkHandler.DictionaryReader.Ex;
using Microsoft.Extensions.DependencyInjection;

namespace Common.MkHandler
{
    public static class Di
    {
        /// <summary>
        /// Returns the same collection so that further registrations can be chained.
        /// </summary>
        public static IServiceCollection AddMkHandler(this IServiceCollection serviceCollection)
        {
            return serviceCollection
                .AddSingleton<IMkDictionaryPeriodNames, MkDictionaryPeriodsReader>()
                .AddSingleton<IMkDictionaryReportNames, MkDictionaryReportReader>()
                .AddSingleton<IMkDictionaryEx, MkDictionaryEx>();
        }
    }
}
