/*
 * Maps each transaction type to the one answer container generator that claims it, and hands that
 * generator out on request. The constructor receives every IAnswerContainerGeneratorTransaction
 * passed to it. InitFactory files each one under its SupportTransactionType, so the lookup table
 * is complete before GetContainerGenerator can run. A request for an unregistered type is logged
 * as an error and then thrown as InvalidOperationException. A found generator is logged at
 * information level and returned.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.ContainerGenerators.Internal;

namespace ZalneTro.ContainerGenerators
{
    /// <inheritdoc cref="IAnswerContainerGeneratorFactory" />
    internal class AnswerContainerGeneratorFactory : IAnswerContainerGeneratorFactory
    {
        /// <summary>
        /// Комплект зарегистрированных фабрик.
        /// </summary>
        private readonly IDictionary<TransactionType, IAnswerContainerGeneratorEx> _containerGenerators;
        
        /// <summary>
        /// Объект логгера
        /// </summary>
        private readonly ILogger<AnswerContainerGeneratorFactory> _logger;

        /// <summary>
        /// Конструктор создания объекта класса
        /// <see cref="AnswerContainerGeneratorFactory"/>.
        /// </summary>
        /// <param name="logger">
        ///     Объект логгера
        /// </param>
        /// <param name="containerGenerators">
        ///     Комплект генераторов контейнеров
        /// </param>
        public AnswerContainerGeneratorFactory(
            ILogger<AnswerContainerGeneratorFactory> logger,
            IEnumerable<IAnswerContainerGeneratorTransaction> containerGenerators)
        {
            _logger = logger;
            _containerGenerators = new Dictionary<TransactionType, IAnswerContainerGeneratorEx>();
            // The dictionary must exist before InitFactory fills it. A duplicate transaction type
            // ends construction with NotSupportedException, so no usable factory is produced.
            InitFactory(containerGenerators);
        }
        
        /// <inheritdoc />
        public IAnswerContainerGeneratorEx GetContainerGenerator(TransactionType transactionType)
        {
            // The check comes first so that a missing type fails with a message naming the
            // transaction, rather than with the indexer's KeyNotFoundException.
            if (!_containerGenerators.ContainsKey(transactionType))
            {
                _logger.LogError($"Не найден генератор контейнера для транзакции [{transactionType.Name}]!");
                throw new InvalidOperationException($"Не найден генератор контейнера для транзакции [{transactionType.Name}]!");
            }

            // The returned generator is the same instance for every call with this type, because
            // the table is filled only once, in the constructor.
            IAnswerContainerGeneratorEx containerGeneratorEx = _containerGenerators[transactionType];
            _logger.LogInformation($"Для транзакции [{transactionType.Name}], выбран генератор ответного контейнера [{containerGeneratorEx}]");
            return containerGeneratorEx;
        }

        /// <summary>
        /// Регистрация компонентов фабрики.
        /// </summary>
        /// <param name="containerGenerators">Комплект генераторов контейнеров</param>
        private void InitFactory(
            IEnumerable<IAnswerContainerGeneratorTransaction> containerGenerators)
        {
            foreach (IAnswerContainerGeneratorTransaction containerCreator in containerGenerators)
            {
                // Two generators claiming the same transaction type are rejected explicitly, so
                // the error names the clashing type instead of one registration silently winning.
                if (_containerGenerators.ContainsKey(containerCreator.SupportTransactionType))
                {
                    throw new NotSupportedException($"Для фабрики [AnswerContainerGeneratorFactory] происходит дублирования для транзакции типа [{containerCreator.SupportTransactionType.Name}]!");
                }

                _containerGenerators.Add(containerCreator.SupportTransactionType, containerCreator);
            }
        }
    }
}
