/*
 * Prepares the single document of the SubNotFssConfOperator transaction. The document list must
 * hold exactly one entry, whose file name is confirmed with an .xml extension and whose zipped
 * source is unpacked and saved. The unpacked content doubles as the visual content, shown under
 * the confirmed name. Nothing is caught here, so every failure reaches the caller.
 */
using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using Helper.Static.Serialization.Converter;
using Logger.Interfaces;
using System;
using System.IO;
using System.Linq;
using UnpackContainer.Interfaces.Base;
using UnpackContainer.Interfaces.Specials;
using UnpackContainer.Interfaces.Support;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;


namespace UnpackContainer.Department.Fss.Edo.SubNotifyFss.TransData
{
    public class SubNotFssConfOperator: IPrepareTrans<SubNotifyFssTransType>, IPrepare
    {
        public SubNotFssConfOperator(IUnpackSupport unpackSupport, ILogger<SubNotifyFssDocType> logger)
        {
            _unpackSupport = unpackSupport;
            _logger = logger;
        }

        private readonly ILogger<SubNotifyFssDocType> _logger;
        private readonly IUnpackSupport _unpackSupport;
        public void PrepareTransInfo(ITransInfo transInfo)
        {
            _logger.LogTrace("Обрабатываем информацию о документах транзакции [" + XmlSerialConverter.XmlEnumToString(TypeOfTrans) + $"]");
            // A null document list is rejected with its own message before Count() is called on
            // it.
            if (transInfo.PackageDesc.PackageDocs == null)
            {
                throw new Exception("Не найдено информации о документах для обработки");
            }

            var docCount = transInfo.PackageDesc.PackageDocs.Count();
            // Zero documents and several documents are both rejected; for example, two documents
            // produce an error reporting [2].
            if (transInfo.PackageDesc.PackageDocs.Count() != 1)
            {
                throw new Exception($"В транзакции [{XmlSerialConverter.XmlEnumToString(TypeOfTrans)}] ожидался один документ, по итогу пришло [{docCount}]");
            }

            IDoc loadDocInfo = transInfo.PackageDesc.PackageDocs.FirstOrDefault();
            if (loadDocInfo == null)
            {
                throw new Exception("Неожиданно полученные пустые данные!");
            }
            // The name is confirmed before unpacking because the unpacker receives it, and the
            // visual content's extension is taken from it.
            loadDocInfo.OriginalFileName = _unpackSupport.ConfirmFileName(loadDocInfo.OriginalFileName, loadDocInfo.DocType, ".xml");
            IContent unpackedContent = _unpackSupport.UnpackAndSaveDataFromZip(loadDocInfo.DocSourceContent, loadDocInfo.OriginalFileName);
            // The visual content points at the same stored id as the unpacked source, so this
            // method makes no separate copy.
            Content content = new()
            {
                OriginalFileName = loadDocInfo.OriginalFileName,
                FileExtention = Path.GetExtension(loadDocInfo.OriginalFileName),
                InternalDocId = unpackedContent.InternalDocId
            };
            loadDocInfo.VisualizeContent = content;
            loadDocInfo.UnpactedSourceContent = unpackedContent;
        }
        public SubNotifyFssTransType TypeOfTrans => SubNotifyFssTransType.SubNotFssConfOperator;
    }
}
