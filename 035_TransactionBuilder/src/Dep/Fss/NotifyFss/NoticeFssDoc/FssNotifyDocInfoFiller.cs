/*
 * Builds the confirm-read document for a notify transaction. GetFullDocInfo creates a common
 * document description for the envelope-creating crypto operation and fills it from the type's
 * base data. FillByNewContent then makes two stored files from the caller's UUIDs, RNS and body
 * id. The first is a read request listing the UUIDs, stored as the visual content. Its Base64
 * bytes become the Message of a PutMessageRequest, which is wrapped in an envelope body carrying
 * BodyId and stored as the original content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using CommonModule.Interfaces.MsgInterfaces.TransBuildInfo;
using CommonModule.Interfaces.PackageDesc;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Reglament.Department.Fss.Edo.NotifyFss;
using FileProvider.Interfaces;
using FssXmlDecl.Pvso.PutMessageRequest;
using FssXmlDecl.ReadRequest;
using Helper.Static;
using Logger.Interfaces;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using TransactionBuilder.DocInfoFillers.Support;
using TransactionBuilder.Interfaces.Base;
using TransactionBuilder.Interfaces.Dto;
using TransactionBuilder.Interfaces.Dto.AppendData;
using TransactionBuilder.Interfaces.Filler;
using TransactionBuilder.Support;
using XmlSerializerSupport = TransactionBuilder.Support.XmlSerializerSupport;

namespace TransactionBuilder.Dep.Fss.NotifyFss.NoticeFssDoc
{
    public class FssNotifyDocInfoFiller : IDocBuilder<NotifyFssDocType>
    {
        private readonly ILogger<FssNotifyDocInfoFiller> _logger;
        private readonly IFileProvider _fileProvider;
        private readonly IDocInfoFiller _docInfoFiller;

        public FssNotifyDocInfoFiller(ILogger<FssNotifyDocInfoFiller> logger, IFileProvider fileProvider, IDocInfoFiller docInfoFiller)
        {
            _logger = logger;
            _fileProvider = fileProvider;
            _docInfoFiller = docInfoFiller;
        }

        public NotifyFssDocType TypeOf => NotifyFssDocType.ConfirmRead;

        /// <summary>
        /// Only IConfirmReadSupportData is accepted as input. Any failure is logged and rethrown
        /// unchanged, so the caller still sees the original exception.
        /// </summary>
        public IDoc GetFullDocInfo<T>(T inputData, IBaseDataForDoc<NotifyFssDocType> dataForFiller,
            IDocsTypeForCreate docsTypeForCreate)
        {
            try
            {
                var docInfo = BaseDataBuilder.CreateDocCommonInfo(CommonModule.Interfaces.Config.Enum.TypeOfInternalCryptoOperation.CreateEnvelope);
                _docInfoFiller.FillDocInfo(docInfo, dataForFiller);

                // The type check runs after the common fill. A wrong input type therefore fails
                // only after docInfo has been partly populated, and that docInfo is discarded by
                // the throw.
                if (!(inputData is IConfirmReadSupportData confirmSupportData))
                {
                    throw new Exception($"Ожидалось что данные будут типа {nameof(IConfirmReadSupportData)}");
                }

                FillByNewContent(docInfo, confirmSupportData);
                return docInfo;
            }
            catch (Exception error)
            {
                _logger.LogError(error, "Ошибка при создании документа подтверждения прочтения!");
                throw;
            }
        }

        /// <summary>
        /// Метод заполнения визуального представления документа
        /// </summary>
        public void FillByNewContent(IDoc docInfo, IConfirmReadSupportData supportData)
        {
            // GetDocInBase64 must run first: it sets VisualizeContent and yields the Base64
            // message that is embedded in the envelope below.
            var docInBase64 = GetDocInBase64(supportData.Uuids.ToList(), docInfo);
            // The body id passed here must equal the id the transaction builder used for the SOAP
            // signature data, so the signature points at this body.
            using (var xmlStream = XmlSerializerSupport.SerializeFssPutMessageRequest(GetBaseDocInfo.GetEnvelopeBodyInfo(supportData.BodyId, new FssXmlDecl.Pvso.PutMessageRequest.PutMessageRequest()
                   {
                       Message = docInBase64,
                       SystemInfo = GetBaseDocInfo.GetBaseSystemInfo(),
                       InteractionType = TypeOfInteraction.Pvso,
                       MessageType = TypeOfMessageRequest.ProofOfReading,
                       RecipientId = supportData.Rns
                   })))
            {
                // The file name comes from the document's type code rather than from the base
                // data's OriginalFileName. A fresh Guid gives each stored file its own internal
                // id.
                var docOriginal = new Content()
                {
                    InternalDocId = Guid.NewGuid(),
                    OriginalFileName = $"{ docInfo.DocType.Type }.xml",
                    FileExtention = ".xml",
                };

                _fileProvider.SaveDocToStorage(docOriginal, xmlStream);

                docInfo.OriginalContent = docOriginal;
            }
        }

        /// <summary>
        /// Serializes the UUID array as a read request under the "fss" namespace prefix, with no
        /// XML declaration. The same stream is stored as the visual content and then returned as
        /// Base64.
        /// </summary>
        private string GetDocInBase64(List<string> uuids, IDoc docInfo)
        {
            var readRequest = new ReadRequestDto()
            {
                Uuids = uuids.ToArray()
            };

            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add("fss", "http://www.fss.ru/integration/types/sedo/arm/v01");

            using (var doc = XmlSerializerSupport.SerializeWithOutXmlDecl(readRequest, namespaces))
            {
                var visualizeContent = new Content()
                {
                    FileExtention = ".xml",
                    InternalDocId = Guid.NewGuid(),
                    OriginalFileName = $"Потверждение прочтения.xml",
                };

                _fileProvider.SaveDocToStorage(visualizeContent, doc);
                docInfo.VisualizeContent = visualizeContent;

                // Saving may move the stream position, so the stream is rewound when possible so
                // the Base64 covers the whole document. A stream that cannot seek is converted
                // from wherever it stands.
                if (doc.CanSeek)
                {
                    doc.Seek(0, SeekOrigin.Begin);
                }

                return Convert.ToBase64String(doc.ConvertStreamToByte());
            }
        }
    }
}
