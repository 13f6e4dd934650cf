using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Xml;

namespace EdoHandler.MessageHandler.Preparer.DocumentsProcessor.Unformal
{
    /// <summary>
    /// Обработчик защищенного документооборота
    /// </summary>
    internal abstract class UnformalProcessor
    {
        /// <summary>
        /// Сервис сериализации
        /// </summary>
        protected readonly IXmlWithCacheSerializer _xmlWithCacheSerializer;
        /// <summary>
        /// Фабрика генерации описания писем
        /// </summary>
        protected readonly ILetterDescriptionCreator _letterDescriptionCreator;
        /// <summary>
        /// Фабрика типов документооборотов
        /// </summary>
        protected readonly IUnformalDocFlowTypes _unformalDocFlowTypes;
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="xmlWithCacheSerializer">Сервис сериализации</param>
        /// <param name="letterDescriptionCreator">Фабрика генерации описания писем</param>
        /// <param name="unformalDocFlowTypes">Фабрика типов документооборотов</param>
        protected UnformalProcessor(IXmlWithCacheSerializer xmlWithCacheSerializer, ILetterDescriptionCreator letterDescriptionCreator, IUnformalDocFlowTypes unformalDocFlowTypes)
        {
            _xmlWithCacheSerializer = xmlWithCacheSerializer;
            _letterDescriptionCreator = letterDescriptionCreator;
            _unformalDocFlowTypes = unformalDocFlowTypes;
        }

        /// <summary>
        /// Получение описания категории письма из документов
        /// </summary>
        /// <param name="transactionType">Тип транзакции</param>
        /// <param name="documents">Документы</param>
        /// <returns>Описание категории письма, если не найден возвращается String.Empty</returns>
        protected async Task<string> FindGetCategory(TransactionType transactionType, IList<IDocumentWithContent> documents)
        {
            // A null or empty list returns string.Empty without calling the description creator,
            // so callers always get a non-null string.
            if (documents == null || !documents.Any())
            {
                return string.Empty;
            }

            var letterDescription = await _letterDescriptionCreator.GetLetterDescription(transactionType, documents);
            // A null description from the creator gives string.Empty here, not an exception.
            var subject = letterDescription?.Category;

            // Null and "" both become string.Empty, so callers need to check only one value.
            return string.IsNullOrEmpty(subject)
                ? string.Empty
                : subject;
        }

        /// <summary>
        /// Получение описания темы письма
        /// </summary>
        /// <param name="transactionType">Тип транзакции</param>
        /// <param name="documents">Документы</param>
        /// <returns>Описание темы письма, если не найден возвращается String.Empty</returns>
        protected async Task<string> FindGetSubject(TransactionType transactionType, IList<IDocumentWithContent> documents)
        {
            // This works the same way as FindGetCategory. Each call builds the description again,
            // so asking for subject and category separately calls GetLetterDescription twice.
            // FindGetLetterDescription returns both from one call.
            if (documents == null || !documents.Any())
            {
                return string.Empty;
            }

            var letterDescription = await _letterDescriptionCreator.GetLetterDescription(transactionType, documents);
            var subject = letterDescription?.Subject;

            return string.IsNullOrEmpty(subject)
                ? string.Empty
                : subject;
        }

        /// <summary>
        /// Получение описания с категорией и темой письма
        /// </summary>
        /// <param name="transactionType">Тип транзакции</param>
        /// <param name="documents">Документы</param>
        /// <returns>Описание письма, если документов нет возвращается null</returns>
        protected async Task<Models.Documents.LetterDescription> FindGetLetterDescription(TransactionType transactionType, IList<IDocumentWithContent> documents)
        {
            // Unlike the two methods above, this one returns null, not string.Empty, when there
            // are no documents.
            if (documents == null || !documents.Any())
            {
                return null;
            }

            var letterDescription = await _letterDescriptionCreator.GetLetterDescription(transactionType, documents);

            // Null Category and Subject are replaced with string.Empty on the returned object
            // itself, so callers can read both without null checks.
            letterDescription.Category = string.IsNullOrEmpty(letterDescription.Category) ? string.Empty : letterDescription.Category;
            letterDescription.Subject = string.IsNullOrEmpty(letterDescription.Subject) ? string.Empty : letterDescription.Subject;

            return letterDescription;
        }
    }
}
