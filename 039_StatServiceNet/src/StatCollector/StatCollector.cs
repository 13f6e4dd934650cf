/*
 * Fans one collection pass out over every registered stat source and forwards only the results
 * marked for sending to a single caller-supplied action. Each source runs inside its own try, so a
 * throwing source is logged and the remaining sources still run.
 */
using Microsoft.Extensions.Logging;
using StatService.Net.Interfaces.Base;
using StatService.Net.Interfaces.Models;
using StatService.Net.Interfaces.Support;
using System;
using System.Collections.Generic;
using System.Linq;


namespace StatService.Net.StatCollector
{
    public class StatCollector : IStatCollector
    {
        private readonly IList<IStatBaseCollector> _localStatCollectors;
        private readonly ILogger<StatCollector> _logger;

        public StatCollector(IEnumerable<IStatBaseCollector> localStatCollectors, ILogger<StatCollector> logger)
        {
            _logger = logger;
            // The injected sequence is materialized once, so the emptiness check and the loop see
            // the same sources.
            _localStatCollectors = localStatCollectors.ToList();
        }

        public void CollectAndMakeActionToCollectedStat(Action<IStatCollectResult> statNewCollectorAction)
        {
            // With no sources registered, the pass only logs a warning.
            if (!_localStatCollectors.Any())
            {
                _logger.LogWarning("Не задано источников для сбора статистики!");
                return;
            }

            foreach (var localStatCollector in _localStatCollectors)
            {
                CollectToAction(localStatCollector, statNewCollectorAction);
            }
        }

        private void CollectToAction(IStatBaseCollector statBaseCollector, Action<IStatCollectResult> statNewCollectorAction)
        {
            try
            {
                _logger.LogTrace($"Начинаем сбор статисти с провайдера [{statBaseCollector.StatType}]!");
                // The wrapper drops results whose IsCollectSuccessAndNeedSend is false. An
                // exception from the forwarded action propagates back into the source's own call
                // of this callback.
                statBaseCollector.CollectTypedStatInDomainType(q =>
                {
                    if (!q.IsCollectSuccessAndNeedSend)
                    {
                        _logger.LogTrace($"Сбор окончен не успешно. Отправка не возможна. Источник статистики [{statBaseCollector.StatType}]!");
                        return;
                    }
                    _logger.LogTrace($"Данные для отправки найдены! Источник статистики [{statBaseCollector.StatType}]!");
                    statNewCollectorAction.Invoke(q);
                });
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Ошибка при сборе статистики из провайдера {statBaseCollector.StatType}!");
            }
        }
    }
}
