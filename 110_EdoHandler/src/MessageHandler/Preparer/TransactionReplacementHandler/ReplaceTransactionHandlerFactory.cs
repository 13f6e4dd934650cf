/*
 * Maps each department to the one replace-transaction handler that serves it. The constructor
 * receives every registered handler, and InitFactory indexes them by SupportDepartmentType so
 * callers can fetch a handler per department through GetReplaceTransactionHandler.
 */
using EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionReplacementHandler;
using System;
using System.Collections.Generic;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Preparer.TransactionReplacementHandler
{
    /// <summary>
    ///  Фабрика обработчиков транзакционного замещения
    /// </summary>
    internal class ReplaceTransactionHandlerFactory : IReplaceTransactionHandlerFactory
    {
        /// <summary>
        ///  Обработчики
        /// </summary>
        private readonly IDictionary<DepartmentType, IReplaceTransactionHandler> _replaceTransactionHandlers;

        /// <summary>
        ///  Конструктор
        /// </summary>
        /// <param name="replaceTransactionHandlers">Обработчики</param>
        public ReplaceTransactionHandlerFactory(IEnumerable<IReplaceTransactionHandlerDep> replaceTransactionHandlers)
        {
            // Filled once during construction and only read afterwards.
            _replaceTransactionHandlers = new Dictionary<DepartmentType, IReplaceTransactionHandler>();

            InitFactory(replaceTransactionHandlers);
        }

        /// <summary>
        ///  Получить обработчик переотправки транзакции
        /// </summary>
        /// <param name="departmentType">Тип департамента</param>
        /// <returns>Экземпляр обработчика</returns>
        public IReplaceTransactionHandler GetReplaceTransactionHandler(DepartmentType departmentType)
        {
            // A department with no registered handler raises NotSupportedException, with the
            // requested department's name in the message, instead of returning null.
            if (!_replaceTransactionHandlers.ContainsKey(departmentType))
            {
                throw new NotSupportedException(
                    $"Из фабрики с именем [{nameof(IReplaceTransactionHandlerFactory)}] было запрошено значение по ключу {departmentType.Name}");
            }

            return _replaceTransactionHandlers[departmentType];
        }

        /// <summary>
        ///  Заполнить фабрику
        /// </summary>
        /// <param name="replaceTransactionHandlers">Обработчики</param>
        private void InitFactory(IEnumerable<IReplaceTransactionHandlerDep> replaceTransactionHandlers)
        {
            foreach (var handler in replaceTransactionHandlers)
            {
                // Two handlers that declare the same department stop construction with
                // NotSupportedException, so each key maps to exactly one handler.
                if (_replaceTransactionHandlers.ContainsKey(handler.SupportDepartmentType))
                {
                    throw new NotSupportedException(
                        $"При инициализации фабрики [{nameof(IReplaceTransactionHandlerFactory)}] произошло дублирование по департаменту с именем [{handler.SupportDepartmentType.Name}]");
                }

                // Handlers arrive as IReplaceTransactionHandlerDep and are cast to
                // IReplaceTransactionHandler; an implementation without the second interface
                // throws InvalidCastException here, while ReplaceTransactionHandlerBase implements
                // both.
                _replaceTransactionHandlers.Add(handler.SupportDepartmentType, (IReplaceTransactionHandler)handler);
            }
        }
    }
}
