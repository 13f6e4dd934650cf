/*
 * Abstract error handler for departments whose error document is XML: it deserializes the error
 * document's content into DefaultErrorDesc and returns its ErrorDesc as the only message. When
 * deserialization throws or returns null, it falls back to the base handler, which unpacks the
 * document and returns its raw text decoded as windows-1251. Derived classes still supply the
 * department, doc flow and document type that the base uses to pick the error document.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Models.ErrorTransactions;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Managers;
using ZalneTro.Abstractions.Xml;

namespace EdoHandler.MessageHandler.Preparer.DocumentErrorHandlers
{
    /// <summary>
    /// Дефолтный обработчик
    /// </summary>
    internal abstract class DefaultDocumentErrorHandler : DocumentErrorHandlerBase
    {
        /// <summary>
        /// Сервис сериализации
        /// </summary>
        private readonly IXmlWithCacheSerializer _xmlWithCacheSerializer;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="documentContentManager">Менеджер контента документов</param>
        /// <param name="xmlWithCacheSerializer">Сервис сериализации</param>
        public DefaultDocumentErrorHandler(IDocumentContentManager documentContentManager, IXmlWithCacheSerializer xmlWithCacheSerializer) : base(documentContentManager)
        {
            _xmlWithCacheSerializer = xmlWithCacheSerializer;
        }

        /// <summary>
        /// Получение сообщения об ошибке по документу
        /// </summary>
        /// <param name="errorDoc">Документ с ошибкой</param>
        /// <returns>Информация об ошибке</returns>
        protected override async Task<IList<string>> GetErrorsInfoByDocumentsAsync(IDocumentWithContent errorDoc)
        {
            try
            {
                var errorDescriptionObj = _xmlWithCacheSerializer.DeserializeToObject<DefaultErrorDesc>(errorDoc.Content);
                if (errorDescriptionObj == null)
                {
                    // Throwing here sends a null result into the catch below, so both kinds of
                    // failure take the same fallback.
                    throw new Exception("Не удалось прочитать документ с ошибкой");
                }

                return new List<string> { errorDescriptionObj.ErrorDesc };
            }
            catch (Exception)
            {
                return await base.GetErrorsInfoByDocumentsAsync(errorDoc);
            }
        }
    }
}
