/*
 * Pulls the error text out of an FSS error-description document and records it on that document.
 * SupportOperation opens the content that UnpactedSourceContent refers to through the file
 * provider, so that reference must be set first. It deserializes the content as FssErrorDesc and
 * appends ErrorDesc to the document's ExtracktData list under the "errorDesc" key. The same stream
 * is also read as windows-1251 text, and that text is used only to quote the raw message in
 * warnings.
 */
namespace UnpackContainer.Department.Fss.Edo.ErrorOperate.ErrorDoc
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using global::CommonModule.Interfaces.PackageDesc.DocDesc;
    using global::CommonModule.Reglament.Department.Fss.Edo.ErrorFss;
    using global::FileProvider.Interfaces;
    using global::Helper.Static;
    using global::Helper.Static.Serialization;
    using Logger.Interfaces;
    using FssXmlDecl;
    using UnpackContainer.Interfaces.Support;

    /// <summary>
    /// класс описание ошибки в FORM_F
    /// </summary>
    public class ErrorDescPrepareDoc : PrepareDocBase<ErrorFssDocType>
    {
        private readonly IFileProvider _fileProvider;
        private readonly ILogger<ErrorDescPrepareDoc> _logger;

        /// <summary>
        /// конструктор подготовки документации
        /// </summary>
        /// <param name="unpackSupport">поддержка распаковки (для проверки путей)</param>
        /// <param name="loggerFactory">фабрика логгеров</param>
        /// <param name="fileProvider">поставщик файлов</param>
        public ErrorDescPrepareDoc(IUnpackSupport unpackSupport, ILoggerFactory loggerFactory, IFileProvider fileProvider) : base(unpackSupport, loggerFactory.CreateLogger<PrepareDocBase<ErrorFssDocType>>())
        {
            _fileProvider = fileProvider;
            // This logger is typed to this class, while the base constructor gets its own logger
            // typed to PrepareDocBase.
            _logger = loggerFactory.CreateLogger<ErrorDescPrepareDoc>();
        }

        /// <summary>
        /// метод для работы с описание ошибки
        /// </summary>
        /// <param name="doc">документ</param>
        public override void SupportOperation(IDoc doc)
        {
            // Any exception is logged and not rethrown, so the caller sees no failure from this
            // method.
            try
            {
                using var ms = _fileProvider.GetDocStream(doc.UnpactedSourceContent);
                var result = XmlSerializationHelper.XmlDeserialize<FssErrorDesc>(ms);
                // Rewinding lets the text read below start at the first byte; a stream that cannot
                // seek is read from wherever deserialization stopped.
                if (ms.CanSeek) ms.Seek(0, SeekOrigin.Begin);
                // The raw text is read on every call, even when deserialization succeeds.
                var sourceText = StreamSupport.GetStringFromStream(ms, Encoding.GetEncoding("windows-1251"));
                // On a null result nothing is recorded on the document.
                if (result == null)
                {
                    _logger.LogWarn($"Не удалось вытащить данные об ошибке! Исходное сообщение [{sourceText}]");
                    return;
                }
                // A description that is null or empty is handled like a failed parse: a warning is
                // written and the document is left as it was.
                if (string.IsNullOrEmpty(result.ErrorDesc))
                {
                    _logger.LogWarn("Не удалось вытащить данные об  описании ошибки! Исходное " +
                                    $"сообщение [{sourceText}]");
                    return;
                }
                // The dictionary is created on first use; later calls append. For example, an
                // existing ["A"] becomes ["A", "B"], and the same text arriving twice is stored
                // twice.
                if (doc.ExtracktData == null)
                    doc.ExtracktData = new Dictionary<string, List<string>> { { "errorDesc", new List<string> { result.ErrorDesc } } };
                else
                {
                    if (doc.ExtracktData.ContainsKey("errorDesc")) doc.ExtracktData["errorDesc"].Add(result.ErrorDesc);
                    else doc.ExtracktData.Add("errorDesc", new List<string> { result.ErrorDesc });
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при попытке обработать данные об описании ошибке");
            }
        }
        /// <summary>
        /// тип файла, который подготавливается
        /// </summary>
        public override ErrorFssDocType TypeOfDoc => ErrorFssDocType.DescInfo;
    }
}
