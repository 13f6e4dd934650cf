/*
 * Builds an answer container by turning each incoming document into one or more answer documents
 * whose content comes from that document. For every incoming document, CopyContainerData picks the
 * target types. It uses the document's own type when AnswerDocumentTypeSelf is set, and otherwise
 * its AnswerDocumentType list. IDocumentFactory creates each answer document, and
 * IDocumentContentManager supplies its content based on the incoming package's transaction type.
 * Documents with no answer type or no content are logged and skipped, while an encrypted document
 * throws.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Managers;
using ZalneTro.ContainerGenerators.Internal;

namespace ZalneTro.ContainerGenerators
{
    /// <inheritdoc cref="IAnswerContainerGenerator" />
    // ReSharper disable once ClassNeverInstantiated.Global
    internal class DefaultAnswerContainerGenerator : IAnswerContainerGenerator
    {
        /// <summary>
        /// Фабрика создания документов.
        /// </summary>
        private readonly IDocumentFactory _documentFactory;
        
        /// <summary>
        /// Объект логгера
        /// </summary>
        private readonly ILogger<DefaultAnswerContainerGenerator> _logger;
        
        /// <summary>
        /// Менеджер операции с документом.
        /// </summary>
        private readonly IDocumentContentManager _documentContentManager;
        
        /// <summary>
        /// Конструктор создания объекта класса
        /// <see cref="DefaultAnswerContainerGenerator"/>
        /// </summary>
        /// <param name="containerFactory">Фабрика создания контейнеров</param>
        /// <param name="documentFactory">
        ///     Объект фабрики создания документов
        /// </param>
        /// <param name="logger">
        ///     Объект логгера
        /// </param>
        /// <param name="documentContentManager">
        ///     Менеджер операций с документом
        /// </param>
        public DefaultAnswerContainerGenerator(IContainerFactory containerFactory,
            IDocumentFactory documentFactory,
            ILogger<DefaultAnswerContainerGenerator> logger,
            IDocumentContentManager documentContentManager)
        {
            _documentFactory = documentFactory;
            _logger = logger;
            _documentContentManager = documentContentManager;
        }

        /// <inheritdoc />
        public async Task CopyContainerData(
            IContainer newContainer, IContainer oldContainer)
        {
             foreach (IDocumentWithContent oldContainerDocument in oldContainer.Documents)
            {
                // Without the self flag, a null list, an empty list or a list whose first entry is
                // null all mean no answer is needed, and the document is skipped with a warning.
                if (!oldContainerDocument.DocumentType.AnswerDocumentTypeSelf)
                {
                    if (oldContainerDocument.DocumentType.AnswerDocumentType?.FirstOrDefault() == null)
                    {
                        _logger.LogWarning($"При создании ответного контейнера: документ {oldContainerDocument.DocumentType.Name} не требует ответного документа, пропускаем!");
                        // Если у документа нет тип ответного документа, пропускаем его
                        continue;
                    }
                }

                var documentTypes = oldContainerDocument.DocumentType.AnswerDocumentType;

                // The self flag overrides any AnswerDocumentType list, so such a document is
                // answered exactly once, with its own type.
                if (oldContainerDocument.DocumentType.AnswerDocumentTypeSelf)
                {
                    documentTypes = new[] { oldContainerDocument.DocumentType };
                }
                
                // Encryption is checked before content, so an encrypted document aborts the whole
                // answer even when its content is missing. Any documents already added to
                // newContainer stay there.
                if (oldContainerDocument.IsDocEncrypted)
                {
                    throw new Exception($"При создании ответного документа: документ с типом {oldContainerDocument.DocumentType.Name} зашифрован!");
                }
                
                if (oldContainerDocument.Content == null)
                {
                    _logger.LogWarning(
                        $"При создании ответного контейнера: документ {oldContainerDocument.DocumentType.Name} имеет пустой контент, пропускаем!");
                    continue;
                }
                
                foreach (var documentType in documentTypes)
                {
                    IDocumentWithContent document = _documentFactory.CreateWithContent(documentType);
                
                    // Content is requested once per answer type. A document with two answer types
                    // therefore yields two answer documents, each filled by its own
                    // GetDocumentContentInNewStream call.
                    document.Content =
                        await _documentContentManager.GetDocumentContentInNewStream(oldContainer.Package.TransactionType, oldContainerDocument);
                    document.OriginalFileName = oldContainerDocument.OriginalFileName;
                    // The file name and content type are carried over unchanged from the incoming
                    // document.
                    document.ContentType = oldContainerDocument.ContentType;
                    document.OriginalFileName = oldContainerDocument.OriginalFileName;
                    newContainer.Documents.Add(document);
                }
            }
        }
    }
}
