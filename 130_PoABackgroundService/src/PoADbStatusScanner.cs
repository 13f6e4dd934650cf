/*
 * Hosted worker that asks an IPoAEdoStatusDbUpdater to refresh stored PoA EDO statuses. The
 * updater is resolved from the provider that the base class passes to each RunAsync call. Any
 * failure is logged rather than passed on.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BackgroundService;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PoA.Interface.Operations.EdoStatusDetector;

namespace PoA.BackgroundService
{
    public class PoADbStatusScanner : TxBackgroundServiceNewGeneration
    {
        private readonly ILogger<PoADbStatusScanner> _logger;

        public PoADbStatusScanner(ILoggerFactory loggerFactory, IServiceProvider serviceProvider)
            : base(serviceProvider, loggerFactory)
        {
            _logger = loggerFactory.CreateLogger<PoADbStatusScanner>();
        }

        /// <summary>
        /// This value is read by the base class, not used here; this worker sets 15 minutes, a
        /// quarter of the OS loader's hour.
        /// </summary>
        protected override TimeSpan TimesBetweenOperation => TimeSpan.FromMinutes(15);

        protected override string Name => "PoADbStatusScanner";

        protected override async Task RunAsync(IServiceProvider serviceProvider, CancellationToken cancellationToken)
        {
            try
            {
                IPoAEdoStatusDbUpdater poAEdoStatusDbUpdater = serviceProvider.GetRequiredService<IPoAEdoStatusDbUpdater>();
                _logger.LogInformation("Проснулись для обновления статуса доверенностей в БД.");
                await poAEdoStatusDbUpdater.UpdatePoAEdoStatus(cancellationToken);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Ошибка при работе сервиса!");
            }
        }
    }
}
