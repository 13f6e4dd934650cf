/*
 * Drives periodic sending of statistics. Init arms a one-shot timer; each time it fires, the
 * collector runs with StatCollectionResultHandle as the action, and afterwards the timer is
 * re-armed. Each result is serialized to XML, converted by IPrepareStatToSend into a form body and
 * sent through ITxStatSendService. CollectAllStat runs the same pass on demand without touching
 * the timer. Both entry points first check the settings, so a missing section, a disabled flag or
 * a zero interval makes them do nothing.
 */
using System;
using System.Timers;
using StatService.Interfaces;
using StatService.Interfaces.Models;
using StatService.Interfaces.Support;
using Logger.Interfaces;
using Settings.Interfaces;
using TxCommunicationService.Interfaces;

namespace StatService
{
    public class StatCommonOperator : IStatCommonOperator, IDisposable
    {
        private readonly ILogger<StatCommonOperator> _logger;
        private readonly IAppSettings _appSettings;
        private readonly IStatCollector _statCollector;
        private readonly IPrepareStatToSend _prepareStatToSend;
        private readonly ITxStatSendService _txStatSendService;
        private readonly IStatSerializationHelper _statSerializationHelper;
        private Timer _timer;
        /// <summary>
        /// _firstStart makes the first timer delay a fixed 30 minutes instead of the configured
        /// interval. Init sets it and ResetTimer clears it.
        /// </summary>
        private bool _firstStart;

        public StatCommonOperator(ILogger<StatCommonOperator> logger, IAppSettings appSettings, IStatCollector statCollector,
            IPrepareStatToSend prepareStatToSend, ITxStatSendService txStatSendService, IStatSerializationHelper statSerializationHelper)
        {
            _logger = logger;
            _appSettings = appSettings;
            _statCollector = statCollector;
            _prepareStatToSend = prepareStatToSend;
            _txStatSendService = txStatSendService;
            _statSerializationHelper = statSerializationHelper;
        }

        public void Init()
        {
            if (!NeedOperateWithStat())
                return;
            _firstStart = true;
            ResetTimer();
        }

        public void CollectAllStat()
        {
            if (!NeedOperateWithStat())
                return;

            try
            {
                // Null event args mark a manual run, so the finally block in the handler does not
                // re-arm the timer.
                CollectAllStat(null, null);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Ошибка при работе со статистикой!");
            }
        }

        private bool NeedOperateWithStat()
        {
            if (_appSettings.StatCommonSettings == null)
            {
                _logger.LogWarn("Работа со статистикой отключена!");
                return false;
            }
            if (!_appSettings.StatCommonSettings.NeedOperateWithStat)
            {
                _logger.LogWarn("Работа со статистикой отключена!");
                return false;
            }
            if (_appSettings.StatCommonSettings.TimeBetweenStatSend.TotalMilliseconds.CompareTo(0) == 0)
            {
                _logger.LogWarn("Отправка статистики не будет выполняться так как время между отправками слишком маленькое (0)");
                return false;
            }

            // The flag is already known to be true here, so the method returns true.
            return _appSettings.StatCommonSettings.NeedOperateWithStat;
        }

        private void CollectAllStat(object sender, ElapsedEventArgs e)
        {
            try
            {
                _statCollector.CollectAndMakeActionToCollectedStat(StatCollectionResultHandle);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Ошибка при считывании статистики!");
            }
            finally
            {
                // Timer-driven runs re-arm the timer in finally, even after an error. AutoReset is
                // false, so without this the timer would never fire again.
                if (e != null)
                    ResetTimer();
            }
        }

        private void StatCollectionResultHandle(IStatCollectResult statCollectionResult)
        {
            try
            {
                using (var serializedXmlObject = _statSerializationHelper.SerializeStatInfo(statCollectionResult.CollectabledData, statCollectionResult.TypeOfSerObject))
                {
                    using (var convertedStreamOfCollectedStatInfo = _prepareStatToSend.PrepareStatInfoToSend(serializedXmlObject))
                    {
                        // PrepareStatInfoToSend returns its MemoryStream positioned after the last
                        // write, so the stream is rewound before sending.
                        if (convertedStreamOfCollectedStatInfo.CanSeek)
                            convertedStreamOfCollectedStatInfo.Seek(0, System.IO.SeekOrigin.Begin);

                        // A send that reports failure throws, so the collector keeps the file for the
                        // next pass.
                        var sent = _txStatSendService.SendStat(convertedStreamOfCollectedStatInfo);
                        _logger.LogTrace($"Результат отправки статистики {sent} из источника {statCollectionResult.StatCollectableType}");
                        if (!sent)
                        {
                            throw new Exception($"Статистика из источника [{statCollectionResult.StatCollectableType}] не отправлена");
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, $"Ошибка при отправке статистики из источника [{statCollectionResult.StatCollectableType}]");
                // Rethrowing sends the exception back through the collector's callback into the
                // provider.
                throw;
            }
        }

        private void ResetTimer()
        {
            if (_timer != null)
            {
                try
                {
                    // The old one-shot timer is disposed before a new one is created. Any
                    // exception from Dispose is ignored.
                    _timer.Dispose();
                }
                catch
                {
                }
            }
            // Example: with a one-hour setting, the first pass runs 30 minutes after Init, and
            // each later pass runs one hour after the previous pass finishes.
            var timeBeetwenTics = _appSettings.StatCommonSettings.TimeBetweenStatSend.TotalMilliseconds;
            if (_firstStart)
            {
                _firstStart = false;
                timeBeetwenTics = TimeSpan.FromMinutes(30).TotalMilliseconds;
            }
            _logger.LogTrace($"Проверка и отправка статистики произойдет через [{TimeSpan.FromMilliseconds(timeBeetwenTics)}]");
            // AutoReset = false makes the timer fire once. Enabled = true starts it at once, and
            // the handler is attached on the next line.
            _timer = new Timer(timeBeetwenTics)
            {
                AutoReset = false,
                Enabled = true
            };
            _timer.Elapsed += CollectAllStat;
        }

        public void Dispose()
        {
            // Dispose releases the injected send service as well as the timer.
            _txStatSendService?.Dispose();
            _timer?.Dispose();
        }
    }
}
