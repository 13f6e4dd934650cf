/*
 * Runs each statistics provider in turn and forwards its results to one caller-supplied action.
 * The provider list is copied once, at construction. For each provider, a wrapping callback drops
 * results not marked as successful and passes the rest on. An exception escaping one provider is
 * logged, so the remaining providers still run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StatService.Interfaces.Base;
using StatService.Interfaces.Models;
using StatService.Interfaces.Support;
using Logger.Interfaces;

namespace StatService.StatCollector
{
    public class StatCollector : IStatCollector
    {
        private readonly IList<IStatBaseCollector> _localStatCollectors;
        private readonly ILogger<StatCollector> _logger;

        public StatCollector(IEnumerable<IStatBaseCollector> localStatCollectors, ILogger<StatCollector> logger)
        {
            _logger = logger;
            _localStatCollectors = localStatCollectors.ToList();
        }

        public void CollectAndMakeActionToCollectedStat(Action<IStatCollectResult> statNewCollectorAction)
        {
            if (!_localStatCollectors.Any())
            {
                _logger.LogWarn("Не задано источников для сбора статистики!");
                return;
            }
            foreach (var statCollector in _localStatCollectors)
            {
                CollectToAction(statCollector, statNewCollectorAction);
            }
        }

        private void CollectToAction(IStatBaseCollector statBaseCollector, Action<IStatCollectResult> statNewCollectorAction)
        {
            try
            {
                _logger.LogTrace($"Начинаем сбор статисти с провайдера [{statBaseCollector.StatType}]!");
                // The provider invokes this wrapper synchronously. An exception from
                // statNewCollectorAction therefore goes back into the provider first, and the
                // provider may catch it itself.
                statBaseCollector.CollectTypedStatInDomainType(q =>
                {
                    if (!q.IsCollectSuccessAndNeedSend)
                    {
                        _logger.LogTrace($"Сбор окончен не успешно. Отправка не возможна. Источник статистики [{statBaseCollector.StatType}]!");
                        return;
                    }
                    _logger.LogTrace($"Данные для отправки найдены! Источник статистики [{statBaseCollector.StatType}]!");
                    statNewCollectorAction(q);
                });
            }
            catch (Exception exception)
            {
                // Only exceptions that escape the provider reach this catch. The loop in
                // CollectAndMakeActionToCollectedStat then continues with the next provider.
                _logger.LogError(exception, $"Ошибка при сборе статистики из провайдера {statBaseCollector.StatType}!");
            }
        }
    }
}
