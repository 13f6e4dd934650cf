/*
 * Decides whether the online MK service may be called and whether its result may be used, keeping
 * two kinds of block between calls. CanUseMkOnlineResult inspects each online result: some
 * outcomes set a permanent block, some start a one-hour timed block, and only Cache or
 * OriginalData are accepted. IsMkOnlineAvailable is checked before the next call and refuses while
 * either block holds. The state lives in the instance, so blocks last as long as the instance
 * does.
 */
using System;
using Microsoft.Extensions.Logging;
using MK.Interface.Models.Enums;
using MK.Interface.Models.Result;

namespace MK.Internal
{
    internal class MkOnlineUseAdapter
    {
        private readonly ILogger<MkOnlineUseAdapter> _logger;
        /// <summary>
        /// Set only in CanUseMkOnlineResult; nothing in this class clears it, so once true every
        /// later IsMkOnlineAvailable call returns false.
        /// </summary>
        private bool _isBlockForSession;
        /// <summary>
        /// Start of the latest timed block; null means no timed block has happened yet. A new
        /// failure overwrites it and restarts the hour.
        /// </summary>
        private DateTime? _lastBlockTime;
        private TimeSpan TemporaryMkOnlineBlockTime => TimeSpan.FromHours(1);

        public MkOnlineUseAdapter(ILogger<MkOnlineUseAdapter> logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// The session block is checked first, so it wins even when a timed block has already run
        /// out.
        /// </summary>
        public bool IsMkOnlineAvailable()
        {
            if (_isBlockForSession)
            {
                _logger.LogTrace("Не будет вызван МК онлайн так как блокировка на сессию");
                return false;
            }

            if (!CheckAvailableByTime())
            {
                _logger.LogTrace(
                    $"Мк-Онлайн не будет вызван так как время блокировки [{TemporaryMkOnlineBlockTime}] начатое [{_lastBlockTime}] не закончилось!"
                );
                return false;
            }

            return true;
        }


        public bool CanUseMkOnlineResult(IResult resultBase)
        {
            // This check runs before the temporary one, so NoInternet always ends in a session
            // block.
            if (resultBase.DisableAnotherCallForSession ||
               resultBase.ValidResultDesc == ValidResultSrc.NoInternet)
            {
                _logger.LogWarning("МК-Онлайн больше не будет вызван до конца сессии приложения из-за результатов " +
                                   $"[DisableAnotherCallForSession:{resultBase.DisableAnotherCallForSession}] или [ValidResultDesc:{resultBase.ValidResultDesc}]");
                _isBlockForSession = true;
                return false;
            }

            // Here a failure only records the current time and leaves the session flag untouched,
            // so calls resume once the hour has passed. Example: blocked at 10:00, a check at
            // 10:59 refuses and one at 11:00 allows.
            if (resultBase.ValidResultDesc == ValidResultSrc.BadAuthInfo ||
               resultBase.ValidResultDesc == ValidResultSrc.NoInternet ||
               resultBase.ValidResultDesc == ValidResultSrc.AccessDenied ||
               resultBase.ValidResultDesc == ValidResultSrc.ServiceUnavailable)
            {
                _logger.LogInformation(
                    $"Отключаем МК-Онлайн на некоторое время [ValidResultDesc:{resultBase.ValidResultDesc}] "
                );
                _lastBlockTime = DateTime.Now;
                return false;
            }

            // Only Cache and OriginalData let the online result through. The rest
            // fall back to the desktop checker without any block.
            switch (resultBase.ValidResultDesc)
            {
                case ValidResultSrc.Error:
                case ValidResultSrc.StreamProviderError:
                case ValidResultSrc.VersionCollectError:
                case ValidResultSrc.OriginalDataWithTechnicalError:
                case ValidResultSrc.UserCancelRequest:
                    _logger.LogWarning(
                        $"НЕ БУДЕМ использовать результат МК-Онлайн так как [ValidResultDesc:{resultBase.ValidResultDesc}]"
                    );
                    return false;
                case ValidResultSrc.Cache:
                case ValidResultSrc.OriginalData:
                    _logger.LogInformation(
                        $"Будем использовать результат МК-Онлайн так как [ValidResultDesc:{resultBase.ValidResultDesc}]"
                    );
                    return true;
                default:
                    _logger.LogCritical(
                        $"Неожиданный результат работы МК-Онлайн [{resultBase.ValidResultDesc}]"
                    );
                    return false;
            }
        }

        /// <summary>
        /// Exactly one hour after the block already counts as available because the comparison is
        /// inclusive.
        /// </summary>
        private bool CheckAvailableByTime()
        {
            if (!_lastBlockTime.HasValue) return true;
            return (DateTime.Now - _lastBlockTime.Value) >= TemporaryMkOnlineBlockTime;
        }
    }
}
