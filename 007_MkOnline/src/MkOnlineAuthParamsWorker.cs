/*
 * A background job that refreshes authorisation data for the online service, with a
 * TimesBetweenOperation of one hour. On each run it loads every stored login/password pair from
 * the boxes repository and hands them to the online provider. A null result is logged as a
 * success, and any other result has its fields logged. Exceptions are caught and logged, so none
 * escapes RunAsync.
 */
using BackgroundService;
using Db.Interfaces.MainDb.Repo.Common;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using MK.Interface;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Mk.Online
{
    public class MkOnlineAuthParamsWorker : TxBackgroundServiceNewGeneration
    {
        private readonly ILogger<MkOnlineAuthParamsWorker> _logger;
        private readonly IMkOnline _mkOnline;
        protected override TimeSpan TimesBetweenOperation => TimeSpan.FromHours(1);
        protected override string Name => "MkOnlineAuthParamsWorker";

        public MkOnlineAuthParamsWorker(IMkOnline mkOnline, IServiceProvider serviceProvider, ILoggerFactory loggerFactory) : base(serviceProvider, loggerFactory)
        {
            _mkOnline = mkOnline;
            _logger = loggerFactory.CreateLogger<MkOnlineAuthParamsWorker>();
        }

        protected override async Task RunAsync(IServiceProvider serviceProvider, CancellationToken cancellationToken)
        {
            try
            {
                // The repository is resolved on each run from the provider passed in, rather than
                // being held as a field.
                IBoxesRepo boxesRepo = serviceProvider.GetRequiredService<IBoxesRepo>();
                _logger.LogInformation("Проснулись для обновления авторизационных статусов!");
                List<Tuple<string,string>> auth= await boxesRepo.LoadAllLoginAndPassword();
                var result = await _mkOnline.UpdateAuthInfo(auth);
                // UpdateAuthInfo passes through a null from the proxy, and this method treats that
                // null as a successful update.
                if (result == null)
                {
                    _logger.LogInformation("Положительный результат обновления данных!");
                    return;
                }

                _logger.LogInformation($"Результат обновления авторизационных данных [ValidResultDesc:{result.ValidResultDesc}] " +
                                       $"[DisableAnotherCallForSession:{result.DisableAnotherCallForSession}] " +
                                       $"[IsValidSuccess:{result.IsValidSuccess}] " +
                                       $"[ErrorText:{result.ErrorText}]");
            }
            catch (Exception e)
            {
                _logger.LogInformation(e,$"Ошибка при обновлении авторизационных данных!");
            }

        }
    }
}
