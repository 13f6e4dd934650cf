/*
 * Runs one statistics pass when configuration allows it: every collected result is serialized to
 * XML, wrapped into a form-encoded request body and handed to the transport service.
 * CollectAllStat checks the settings, then drives StatCollector with StatCollectionResultHandle as
 * the per-result callback. Serialization and sending therefore happen inside the source's own
 * loop, one file at a time. Errors are logged at each level, and a failed send is rethrown to the
 * source rather than swallowed here.
 */
using System;
using Config.Interfaces;
using Microsoft.Extensions.Logging;
using StatService.Net.Interfaces;
using StatService.Net.Interfaces.Models;
using StatService.Net.Interfaces.Support;
using TxCommunicationService.Interfaces;

namespace StatService.Net
{
    public class StatCommonOperator : IStatCommonOperator, IDisposable
    {
        private readonly ILogger<StatCommonOperator> _logger;
        private readonly IWebAppConfig _appSettings;
        private readonly IStatCollector _statCollector;
        private readonly IPrepareStatToSend _prepareStatToSend;
        private readonly ITxStatSendService _txStatSendService;
        private readonly IStatSerializationHelper _statSerializationHelper;

        public StatCommonOperator(
            ILogger<StatCommonOperator> logger,
            IWebAppConfig appSettings,
            IStatCollector statCollector,
            IPrepareStatToSend prepareStatToSend,
            ITxStatSendService txStatSendService,
            IStatSerializationHelper statSerializationHelper)
        {
            _logger = logger;
            _appSettings = appSettings;
            _statCollector = statCollector;
            _prepareStatToSend = prepareStatToSend;
            _txStatSendService = txStatSendService;
            _statSerializationHelper = statSerializationHelper;
        }

        public void CollectAllStat()
        {
            if (!NeedOperateWithStat())
            {
                return;
            }

            try
            {
                CollectStat();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при работе со статистикой!");
            }
        }

        /// <summary>
        /// Three gates must pass: the settings are present, NeedOperateWithStat is true, and
        /// TimeBetweenStatSend is not exactly zero. Any failing gate logs a warning and skips the
        /// pass.
        /// </summary>
        private bool NeedOperateWithStat()
        {
            if (_appSettings.StatCommonSettings == null)
            {
                _logger.LogWarning("Работа со статистикой отключена!");
                return false;
            }

            if (!_appSettings.StatCommonSettings.NeedOperateWithStat)
            {
                _logger.LogWarning("Работа со статистикой отключена!");
                return false;
            }

            if (_appSettings.StatCommonSettings.TimeBetweenStatSend.TotalMilliseconds == 0)
            {
                _logger.LogWarning("Отправка статистики не будет выполняться так как время между отправками слишком маленькое (0)");
                return false;
            }

            // Reaching this line means NeedOperateWithStat was already true, so this returns true.
            return _appSettings.StatCommonSettings.NeedOperateWithStat;
        }

        private void CollectStat()
        {
            try
            {
                _statCollector.CollectAndMakeActionToCollectedStat(StatCollectionResultHandle);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при считывании статистики!");
            }
        }

        private void StatCollectionResultHandle(IStatCollectResult statCollectionResult)
        {
            try
            {
                // The serialized XML and the prepared request are both disposed when the send
                // finishes or throws.
                using (var serializedStatInfo = _statSerializationHelper.SerializeStatInfo(statCollectionResult.CollectabledData, statCollectionResult.TypeOfSerObject))
                {
                    using var preparedStatInfo = _prepareStatToSend.PrepareStatInfoToSend(serializedStatInfo);

                    // PrepareStatToSend returns its stream positioned after the trailing Version
                    // text, so rewinding makes the body readable from its first byte.
                    if (preparedStatInfo.CanSeek)
                    {
                        preparedStatInfo.Seek(0, System.IO.SeekOrigin.Begin);
                    }

                    // A send that reports failure throws, so the collector keeps the file for the
                    // next pass.
                    var sent = _txStatSendService.SendStat(preparedStatInfo);
                    _logger.LogTrace($"Результат отправки статистики {sent} из источника {statCollectionResult.StatCollectableType}");
                    if (!sent)
                    {
                        throw new Exception($"Статистика из источника [{statCollectionResult.StatCollectableType}] не отправлена");
                    }
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Ошибка при отправке статистики из источника [{statCollectionResult.StatCollectableType}]");
                // The rethrow travels up through StatCollector's wrapper lambda into the source's
                // per-file catch, not out to CollectStat.
                throw;
            }
        }

        public void Dispose()
        {
            // Disposes the transport service it was given; nothing else held here is disposable.
            _txStatSendService?.Dispose();
        }
    }
}
