/*
 * Holds one post-processor per department and returns it by department. All processors arrive as
 * IDocumentPostProcessor instances and are keyed by their SupportDepartType when the factory is
 * constructed. A department without a processor is an error, so a department that needs no changes
 * still has to register a no-op processor, as Cyrovel does.
 */
using System;
using System.Collections.Generic;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor.PostProcessors;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Preparer.DocumentsProcessor.PostProcessors
{
    /// <summary>
    /// Класс фабрики обработчиков документов после обработки
    /// </summary>
    internal class DocumentPostProcessorFactory : IDocumentPostProcessorFactory
    {
        /// <summary>
        /// Словарь организаций-документов, реализующий обработчик
        /// </summary>
        private readonly IDictionary<DepartmentType, IDocumentPostProcessor> _supDocumentPostProcessors;

        /// <summary>
        /// Builds the map eagerly, so a duplicate department makes this constructor throw.
        /// </summary>
        public DocumentPostProcessorFactory(IEnumerable<IDocumentPostProcessor> supDocumentPostProcessors)
        {
            _supDocumentPostProcessors = new Dictionary<DepartmentType, IDocumentPostProcessor>();
            InitFactory(supDocumentPostProcessors);
        }

        /// <summary>
        /// Возвращает запрошенный обработчик
        /// </summary>
        /// <param name="depart">Код организации-документа</param>
        /// <returns>Запрошенный обработчик</returns>
        public IDocumentPostProcessor GetProcessor(DepartmentType depart)
        {
            // There is no default processor: requesting an unregistered department throws
            // NotSupportedException naming that department.
            if (!_supDocumentPostProcessors.ContainsKey(depart))
            {
                throw new NotSupportedException($"Из фабрики с именем [{nameof(IDocumentPostProcessor)}] был запрошено значение по ключу [{depart.Name}]");
            }

            return _supDocumentPostProcessors[depart];
        }

        /// <summary>
        /// Инициализирует словарь обработчиков
        /// </summary>
        /// <param name="supMessageHeaderGenerators">Множество обработчиков</param>
        private void InitFactory(IEnumerable<IDocumentPostProcessor> supMessageHeaderGenerators)
        {
            foreach (var messageHeaderGenerator in supMessageHeaderGenerators)
            {
                // Each department may be registered once; a second processor for the same
                // department stops initialization with NotSupportedException.
                if (_supDocumentPostProcessors.ContainsKey(messageHeaderGenerator.SupportDepartType))
                {
                    throw new NotSupportedException($"При инициализации фабрики [{nameof(IDocumentPostProcessor)}] произошло дублирование по департаменту с именем [{messageHeaderGenerator.SupportDepartType.Name}]");
                }

                _supDocumentPostProcessors.Add(messageHeaderGenerator.SupportDepartType, messageHeaderGenerator);
            }
        }
    }
}
