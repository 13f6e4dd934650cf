/*
 * Runs statistics collection as a background job: overrides give the base class a name, a one-day
 * interval and a thirty-minute initial pause, and RunAsync logs a start message, has the injected
 * operator collect all statistics, then logs completion.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BackgroundService;
using Microsoft.Extensions.Logging;
using StatService.Net.Interfaces;

namespace StatService.BackgroundService
{
    public class StatServiceBackgroundService : TxBackgroundServiceNewGeneration
    {
        /// <summary>
        /// Injected operator that does the statistics collection; RunAsync is its only user here.
        /// </summary>
        private readonly IStatCommonOperator _statCommonOperator;
        
        #region Logger

        private readonly ILogger<StatServiceBackgroundService> _logger;

        #endregion
        
        #region Constructor

        public StatServiceBackgroundService(
            IServiceProvider serviceProvider,
            ILoggerFactory loggerFactory,
            IStatCommonOperator statCommonOperator) : base(serviceProvider, loggerFactory)
        {
            _statCommonOperator = statCommonOperator;

            _logger = loggerFactory.CreateLogger<StatServiceBackgroundService>();

        }
        
        #endregion
        
        protected override string Name { get; } = "StatServiceBackgroundService";

        /// <summary>
        /// Expression-bodied, so a new one-day TimeSpan is built on each read, unlike the
        /// initialised Name and PauseBeforeStart.
        /// </summary>
        protected override TimeSpan TimesBetweenOperation => TimeSpan.FromDays(1);

        /// <summary>
        /// Сколько ждать перед первой операцией
        /// </summary>
        protected override TimeSpan PauseBeforeStart { get; } = TimeSpan.FromMinutes(30);

        protected override async Task RunAsync(IServiceProvider serviceProvider, CancellationToken cancellationToken)
        {
            _logger.LogInformation("Сервис StatServiceBackgroundService начал работу");
            
            // A plain synchronous call, so the finish message is logged only after it returns;
            // neither parameter is passed on.
            _statCommonOperator.CollectAllStat();
            
            _logger.LogInformation("Сервис StatServiceBackgroundService закончил работу");
        }
    }
}
