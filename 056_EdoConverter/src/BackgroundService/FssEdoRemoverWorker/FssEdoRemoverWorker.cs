/*
 * Runs the Fss EDO removal as a one-shot background job. It waits 10 minutes before starting, then
 * resolves IFssEdoRemover from a fresh DI scope and awaits RemoveAsync once before stopping
 * itself. The 30-minute interval matters only if the stop does not happen.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using EdoConverter.FssEdoRemove;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace EdoConverter.BackgroundService.FssEdoRemoverWorker
{
    public class FssEdoRemoverWorker : global::BackgroundService.TxBackgroundServiceNewGeneration
    {
        public FssEdoRemoverWorker(IServiceProvider serviceProvider, ILoggerFactory loggerFactory) : base(serviceProvider, loggerFactory)
        {
        }

        protected override string Name => "FssEdoRemoverWorker";
        protected override TimeSpan TimesBetweenOperation => TimeSpan.FromMinutes(30);
        protected override TimeSpan PauseBeforeStart => TimeSpan.FromMinutes(10);
        
        protected override async Task RunAsync(IServiceProvider serviceProvider, CancellationToken cancellationToken)
        {
            using var scope = serviceProvider.CreateScope();
            var fssEdoRemover = scope.ServiceProvider.GetRequiredService<IFssEdoRemover>();
            await fssEdoRemover.RemoveAsync();
            // This line is reached only when RemoveAsync completes without throwing, so a throw
            // skips the stop.
            await StopAsync();
        }
    }
}
