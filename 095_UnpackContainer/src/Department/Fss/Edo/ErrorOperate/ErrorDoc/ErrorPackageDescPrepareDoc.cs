/*
 * Unpacks the package-description document of an FSS error transaction and sets it up for display.
 * PrepareDocInfo first settles the file name, then extracts the zipped source under that name,
 * then builds VisualizeContent from the extracted result. Each step uses the output of the one
 * before it, so their order cannot change. Failures are logged with the document type and
 * rethrown.
 */
namespace UnpackContainer.Department.Fss.Edo.ErrorOperate.ErrorDoc
{
    using System;
    using System.IO;
    using CommonModule.Interfaces.PackageDesc.DocDesc;
    using global::CommonModule.Reglament.Department.Fss.Edo.ErrorFss;
    using global::Helper.Static.Serialization.Converter;
    using global::MessageBroker.Messages.Dto.PackageDesc.DocDesc;
    using Logger.Interfaces;
    using UnpackContainer.Interfaces.Specials;
    using UnpackContainer.Interfaces.Support;

    /// <summary>
    /// класс подготовки Форма Ф
    /// </summary>
    public class ErrorPackageDescPrepareDoc : IPrepareDoc<ErrorFssDocType>
    {
        private readonly IUnpackSupport _unpackSupport;
        private readonly ILogger<ErrorPackageDescPrepareDoc> _logger;

        /// <summary>
        /// конструктор подготовки Форма Ф
        /// </summary>
        /// <param name="unpackSupport">поддержка распаковки (для проверки путей)</param>
        /// <param name="logger">логгер</param>
        public ErrorPackageDescPrepareDoc(IUnpackSupport unpackSupport, ILogger<ErrorPackageDescPrepareDoc> logger)
        {
            _unpackSupport = unpackSupport;
            _logger = logger;
        }

        /// <inheritdoc cref="IPrepareDoc{T}.PrepareDocInfo"/>
        public void PrepareDocInfo(IDoc docInfo)
        {
            try
            {
                // The name is settled first because the extraction below saves under it.
                // ConfirmFileName receives the document type and ".xml", and its return value
                // replaces the original name.
                docInfo.OriginalFileName = _unpackSupport.ConfirmFileName(docInfo.OriginalFileName, docInfo.DocType, ".xml");
                docInfo.UnpactedSourceContent = _unpackSupport.UnpackAndSaveDataFromZip(docInfo.DocSourceContent, docInfo.OriginalFileName, "");
                // The display content takes the extracted document's InternalDocId, and its
                // extension comes from the settled name; for example, "desc.xml" gives ".xml".
                docInfo.VisualizeContent = new Content
                {
                    InternalDocId = docInfo.UnpactedSourceContent.InternalDocId,
                    OriginalFileName = docInfo.OriginalFileName,
                    FileExtention = Path.GetExtension(docInfo.OriginalFileName)
                };
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Ошибка при распакове документа [{TypeOfDoc.XmlEnumToString()}]");
                // Unlike the description handler, this preparer rethrows the failure after logging
                // it.
                throw;
            }
        }

        /// <inheritdoc cref="IPrepareDoc{T}.TypeOfDoc"/>
        public ErrorFssDocType TypeOfDoc => ErrorFssDocType.PackageDesc;
    }
}
