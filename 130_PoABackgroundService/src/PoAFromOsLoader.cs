/*
 * Hosted worker that, on each RunAsync call, waits two minutes and then calls
 * UpdateDocFromOsForAll on an IPoADocLoadFromImportLoader resolved from the supplied provider.
 * Cancellation is passed on to the caller, while other failures are only logged. The base class
 * receives a one-hour TimesBetweenOperation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BackgroundService;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PoA.Interface.Operations;

namespace PoA.BackgroundService
{
    public class PoAFromOsLoader : TxBackgroundServiceNewGeneration
    {
        private readonly ILogger<PoAFromOsLoader> _logger;

        public PoAFromOsLoader(IServiceProvider serviceProvider, ILoggerFactory loggerFactory)
            : base(serviceProvider, loggerFactory)
        {
            _logger = loggerFactory.CreateLogger<PoAFromOsLoader>();
        }

        protected override TimeSpan TimesBetweenOperation => TimeSpan.FromHours(1);

        protected override string Name => "PoAFromOsLoader";

        protected override async Task RunAsync(IServiceProvider serviceProvider, CancellationToken cancellationToken)
        {
            try
            {
                IPoADocLoadFromImportLoader docLoadFromImportLoader = serviceProvider.GetRequiredService<IPoADocLoadFromImportLoader>();
                // The token is passed so that a stopping host cuts the two-minute wait short;
                // Task.Delay then throws a TaskCanceledException, which the first catch rethrows.
                await Task.Delay(TimeSpan.FromMinutes(2), cancellationToken);
                _logger.LogInformation("Проснулись для получения статуса документов из ТК.");
                await docLoadFromImportLoader.UpdateDocFromOsForAll(cancellationToken);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Ошибка при работе сервиса статуса документов");
            }
        }
    }
}
