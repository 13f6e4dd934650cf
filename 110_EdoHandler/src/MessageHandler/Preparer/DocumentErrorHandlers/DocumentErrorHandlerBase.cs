using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentErrorHandlers;
using Helper.Static.Common.Stream;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Abstractions.Managers;

namespace EdoHandler.MessageHandler.Preparer.DocumentErrorHandlers
{
    /// <summary>
    /// Класс базового обработчика ошибки
    /// </summary>
    internal abstract class DocumentErrorHandlerBase : IDocumentErrorHandlerDep
    {
        /// <summary>
        /// Менеджер контента документов
        /// </summary>
        private readonly IDocumentContentManager _documentContentManager;

        /// <summary>
        /// Обрабатываемый документооборот
        /// </summary>
        protected abstract DocFlowType DocFlowError { get; }
        
        /// <summary>
        /// Обрабатываемый документ
        /// </summary>
        protected abstract DocumentType DocumentError { get; }
        
        /// <summary>
        /// Департамент, который поддерживает обработчик
        /// </summary>
        public abstract DepartmentType SupportDepartmentType { get; }

        /// <summary>
        /// Констрктор
        /// </summary>
        /// <param name="documentContentManager">Менеджер контента документов</param>
        public DocumentErrorHandlerBase(IDocumentContentManager documentContentManager)
        {
            _documentContentManager = documentContentManager;
        }

        /// <summary>
        /// Получение сообщения об ошибке по имени запроса
        /// </summary>
        /// <param name="documents">Документы</param>
        /// <returns>Информация об ошибке</returns>
        public virtual async Task<IList<string>> GetErrorsInfoByDocumentsAsync(IList<IDocumentWithContent> documents)
        {
            // Only the first document's doc flow decides whether this handler applies. An empty
            // list makes the left side null and returns an empty list. A null list throws from
            // FirstOrDefault.
            if (documents.FirstOrDefault()?.DocumentType.GetDocFlowType() != DocFlowError)
            {
                return new List<string>();
            }

            // Only the first document of the error type is read. Any other error documents in the
            // list are ignored.
            var errorResDoc = documents.FirstOrDefault(r => r.DocumentType == DocumentError);
            if (errorResDoc == null)
            {
                return new List<string>();
            }

            // This calls the protected overload, which derived handlers override to parse the
            // content in their own format.
            return await GetErrorsInfoByDocumentsAsync(errorResDoc);
        }
        
        /// <summary>
        /// Получение сообщения об ошибке по документу
        /// </summary>
        /// <param name="errorDoc">Документ с ошибкой</param>
        /// <returns>Информация об ошибке</returns>
        protected virtual async Task<IList<string>> GetErrorsInfoByDocumentsAsync(IDocumentWithContent errorDoc)
        {
            var errorsInfo = new List<string>();
            // By default the whole unpacked document text becomes the single error entry.
            errorsInfo.Add(await GetDocumentContentAsync(errorDoc));
            return errorsInfo;
        }

        /// <summary>
        /// Получение содержимого документа
        /// </summary>
        /// <param name="document">Документ</param>
        /// <returns>Содержимое документа в формате 1251</returns>
        protected async Task<string> GetDocumentContentAsync(IDocumentWithContent document)
        {
            // The unpacked stream is passed on and disposed together with the reader in
            // Get1251StringFromStream.
            var unpackedDocStream = await _documentContentManager.UnpackDocumentNewStream(document);
            return Get1251StringFromStream(unpackedDocStream);
        }

        /// <summary>
        ///  Возвращает строковое представления из потока в формате Win1251
        /// </summary>
        /// <param name="stream">Поток</param>
        /// <returns>Строковое представление из потока в формате Win1251</returns>
        protected string Get1251StringFromStream(Stream stream)
        {
            // Disposing the reader also disposes the stream passed in, so callers must not use
            // that stream after this call.
            using var streamReader = new StreamReader(stream);
            // Nothing has been read through the reader yet, so this is the StreamReader default,
            // UTF-8. The bytes are converted as UTF-8: "Ошибка" is 12 bytes in UTF-8 and 6 bytes
            // in Windows-1251.
            var encoding = streamReader.CurrentEncoding;
            var Win1251Encoding = Encoding.GetEncoding("windows-1251");
            // The bytes are taken from the stream directly, not through the reader, so only the
            // reader's encoding setting is used.
            var convertedBytes = Encoding.Convert(encoding, Win1251Encoding, stream.GetBytesFromStream());
            return Win1251Encoding.GetString(convertedBytes);
        }
    }
}
