/*
 * Chooses the content generator for a document type. Each IDocumentGeneratorDep registers under
 * its SupportedDocFlowType, and any type without a registration gets the separately injected
 * default generator. Every lookup logs which generator was chosen, or that the default was used.
 * The dictionary is filled once in the constructor and is only read afterwards.
 */
using System;
using System.Collections.Generic;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentGenerators;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Preparer.DocumentGenerators
{
    /// <summary>
    /// Класс фабрики генераторов документа для контейнера
    /// </summary>
    internal class DocumentGeneratorFactory : IDocumentGeneratorFactory
    {
        /// <summary>
        /// Словарь генераторов
        /// </summary>
        private readonly IDictionary<DocumentType, IDocumentGenerator> _docGenerators;

        /// <summary>
        /// Дефолтный
        /// </summary>
        private readonly IDocumentGenerator _defaultDocGenerator;

        /// <summary>
        /// Логгер
        /// </summary>
        private readonly ILogger<DocumentGeneratorFactory> _logger;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="docGenerators">Генераторы</param>
        /// <param name="defaultDocGenerator">Дефолтный генератор</param>
        /// <param name="logger">Логгер</param>
        public DocumentGeneratorFactory(IEnumerable<IDocumentGeneratorDep> docGenerators, IDocumentGenerator defaultDocGenerator, ILogger<DocumentGeneratorFactory> logger)
        {
            _docGenerators = new Dictionary<DocumentType, IDocumentGenerator>();
            _defaultDocGenerator = defaultDocGenerator;
            _logger = logger;

            // Runs last so that the dictionary and logger are already assigned; a duplicate key
            // throws here and the factory is never built.
            InitFactory(docGenerators);
        }

        /// <summary>
        /// Возвращает генератор по типу документа
        /// </summary>
        /// <param name="documentType">Тип документа</param>
        /// <returns>Генератор</returns>
        public IDocumentGenerator GetGenerator(DocumentType documentType)
        {
            // Unlike the department factories, a missing key is not an error: a document type with
            // no registered generator returns _defaultDocGenerator and is logged at Information
            // level.
            if (!_docGenerators.ContainsKey(documentType))
            {
                _logger.LogInformation(
                    $"Не найден генератор контейнера для документа [{documentType.Name}], используем дефолтный");

                return _defaultDocGenerator;
            }

            var generator = _docGenerators[documentType];

            // The generator is interpolated through its ToString, which gives the type name for
            // classes that don't override it.
            _logger.LogInformation(
                $"Для документа [{documentType.Name}], выбран генератор [{generator}]");

            return generator;
        }

        /// <summary>
        /// Инициализирует фабрику
        /// </summary>
        /// <param name="docGenerators">Множество генераторов</param>
        private void InitFactory(IEnumerable<IDocumentGeneratorDep> docGenerators)
        {
            foreach (var docGenerator in docGenerators)
            {
                // Keys are DocumentType values despite the property name SupportedDocFlowType; two
                // generators for the same document type throw NotSupportedException.
                if (_docGenerators.ContainsKey(docGenerator.SupportedDocFlowType))
                {
                    throw new NotSupportedException($"При инициализации фабрики [{nameof(DocumentGeneratorFactory)}] произошло дублирование по документу с именем [{docGenerator.SupportedDocFlowType.Name}]");
                }

                _docGenerators.Add(docGenerator.SupportedDocFlowType, docGenerator);
            }
        }
    }
}
