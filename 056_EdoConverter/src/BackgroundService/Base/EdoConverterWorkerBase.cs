/*
 * Runs one department's EDO conversion as a background job that the base service repeats every 30
 * minutes after a 5-minute start delay. Each run resolves the converter factory from a new DI
 * scope and takes the converter for the subclass's DepartmentType. It then passes in the run's
 * cancellation token and awaits ConvertAsync. A false result means there is nothing left to
 * convert, and the worker stops itself.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using EdoConverter.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;

namespace EdoConverter.BackgroundService.Base
{
    public abstract class EdoConverterWorkerBase : global::BackgroundService.TxBackgroundServiceNewGeneration
    {
        private readonly ILogger<EdoConverterWorkerBase> _logger;

        /// <summary>
        /// Each subclass supplies this value, and it alone decides which converter the factory
        /// returns.
        /// </summary>
        protected abstract DepartmentType DepartmentType { get; }

        protected EdoConverterWorkerBase(IServiceProvider serviceProvider, ILoggerFactory loggerFactory) : base(serviceProvider, loggerFactory)
        {
            _logger = loggerFactory.CreateLogger<EdoConverterWorkerBase>();
        }

        protected override TimeSpan TimesBetweenOperation => TimeSpan.FromMinutes(30);
        protected override TimeSpan PauseBeforeStart => TimeSpan.FromMinutes(5);


        protected override async Task RunAsync(IServiceProvider serviceProvider, CancellationToken cancellationToken)
        {
            // Each run gets its own scope, so the factory resolved from it is released when
            // RunAsync returns.
            using var scope = serviceProvider.CreateScope();
            var converterFactory = scope.ServiceProvider.GetRequiredService<IConverterFactory>();
            var edoConverter = converterFactory.GetConverter(DepartmentType);
            // Set before ConvertAsync so the converter sees cancellation of this particular run.
            edoConverter.CancellationToken = cancellationToken;
            if (!await edoConverter.ConvertAsync())
            {
                _logger.LogInformation("Отключение сервиса по причине отсутствия данных для конвертирования");
                await StopAsync();
            }
        }
    }
}
