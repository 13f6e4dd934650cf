/*
 * Maps each department to one error handler and hands handlers out by department. The map is built
 * once, from every IDocumentErrorHandlerDep the constructor receives. Because registration happens
 * in the constructor, a duplicate department makes the factory fail to construct rather than
 * failing at a later lookup. Lookups never fall back: a department without a handler throws.
 */
using System;
using System.Collections.Generic;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentErrorHandlers;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Preparer.DocumentErrorHandlers
{
    /// <summary>
    /// Класс фабрика обработчиков
    /// </summary>
    internal class DocumentErrorHandlerFactory : IDocumentErrorHandlerFactory
    {
        /// <summary>
        /// Словарь департамент + обработчик
        /// </summary>
        private readonly IDictionary<DepartmentType, IDocumentErrorHandler> _documentErrorHandlers;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="documentErrorHandlers">Обработчики</param>
        public DocumentErrorHandlerFactory(IEnumerable<IDocumentErrorHandlerDep> documentErrorHandlers)
        {
            _documentErrorHandlers = new Dictionary<DepartmentType, IDocumentErrorHandler>();
            // Must run after the dictionary is created, because InitFactory adds into it.
            InitFactory(documentErrorHandlers);
        }

        /// <summary>
        /// Возвращает запрошенный обработчик
        /// </summary>
        /// <param name="departmentType">Код департамента</param>
        /// <returns>Обработчик</returns>
        public IDocumentErrorHandler GetErrorHandler(DepartmentType departmentType)
        {
            // Throws NotSupportedException instead of returning a default, so every department a
            // caller requests needs a registered handler, for example Fns through
            // FnsDocumentErrorHandler.
            if (!_documentErrorHandlers.ContainsKey(departmentType))
            {
                throw new NotSupportedException($"Из фабрики с именем [{nameof(IDocumentErrorHandlerFactory)}] было запрошено значение по ключу {departmentType.Name}");
            }

            return _documentErrorHandlers[departmentType];
        }

        /// <summary>
        /// Инициализирует словарь обработчиков
        /// </summary>
        /// <param name="documentErrorHandlers">Обработчики</param>
        private void InitFactory(IEnumerable<IDocumentErrorHandlerDep> documentErrorHandlers)
        {
            foreach (var docGenerator in documentErrorHandlers)
            {
                // If two handlers report the same SupportDepartmentType, this throws instead of
                // letting one silently replace the other; the message names the department.
                if (_documentErrorHandlers.ContainsKey(docGenerator.SupportDepartmentType))
                {
                    throw new NotSupportedException($"При инициализации фабрики [{nameof(IDocumentErrorHandlerFactory)}] произошло дублирование по департаменту с именем [{docGenerator.SupportDepartmentType.Name}]");
                }

                _documentErrorHandlers.Add(docGenerator.SupportDepartmentType, docGenerator);
            }
        }
    }
}
