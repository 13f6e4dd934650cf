/*
 * Wraps a prepared source document in an FSS PutMessageRequest SOAP envelope. GetFullDocInfo
 * creates a doc record marked for envelope creation and fills its metadata from the packaging
 * settings. It then reads the source file from storage as a Base64 message, serializes the
 * envelope with the body id from the input, and saves the result as new content. The envelope
 * becomes the doc's original content, while the source stays attached as visual content.
 * Subclasses only fix TypeOf, which chooses the message type and names the saved envelope.
 */
using System;
using System.IO;
using FssXmlDecl.Pvso.PutMessageRequest;
using CommonModule.Interfaces.Config.Enum;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using Common.Interfaces.Enums;
using Common.Interfaces.Support;
using Helper.Static;
using Helper.Static.Serialization;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using TransactionBuilder.DocInfoFillers.Support;
using TransactionBuilder.Interfaces;
using TransactionBuilder.Interfaces.Base;
using TransactionBuilder.Interfaces.Dto;
using TransactionBuilder.Interfaces.Dto.AppendData;
using TransactionBuilder.Interfaces.Filler;
using TransactionBuilder.Support;
using CommonModule.Interfaces.MsgInterfaces.TransBuildInfo;

using FileProvider.Interfaces;

namespace TransactionBuilder.Dep.Fss.SubNoticeFss.Docs
{
    /// <summary>
    ///  Базовый класс для запросов ФСС
    /// </summary>
    public abstract class SubNoticeFssBaseDocBuilder : IDocBuilder<SubNotifyFssDocType>
    {
        private readonly IDocInfoFiller _docInfoFiller;
        private readonly IFileProvider _fileProvider;
        public abstract SubNotifyFssDocType TypeOf { get; }
        protected SubNoticeFssBaseDocBuilder( IDocInfoFiller docInfoFiller, IFileProvider fileProvider)
        {
            _docInfoFiller = docInfoFiller;
            _fileProvider = fileProvider;
        }

        /// <inheritdoc />
        public IDoc GetFullDocInfo<T>(T supportInputData, IBaseDataForDoc<SubNotifyFssDocType> dataForFiller, IDocsTypeForCreate docsTypeForCreate)
        {
           
            // Only ISubUnSubBaseInfo input carries the body id and recipient RNS needed below. Any
            // other type, including null, throws.
            if (!(supportInputData is ISubUnSubBaseInfo subNotifyDesc))
            {
                throw new Exception("Ожидались ожидался тип данных [ISubUnSubBaseInfo]");
            }
            var doc = BaseDataBuilder.CreateDocCommonInfo(TypeOfInternalCryptoOperation.CreateEnvelope);
            _docInfoFiller.FillDocInfo(doc, dataForFiller);
            // The name from the packaging settings is kept unless the source content has its own
            // non-empty name.
            if (!string.IsNullOrEmpty(docsTypeForCreate.SourceContentInfo.OriginalFileName))
            {
                doc.OriginalFileName = docsTypeForCreate.SourceContentInfo.OriginalFileName;
            }

            // RecipientId is the RNS, the message type is derived from TypeOf, and Message holds
            // the whole source file as Base64.
            var request = new PutMessageRequest
            {
                RecipientId = subNotifyDesc.Rns,
                InteractionType = 2, // обязательно 2
                SystemInfo = GetBaseDocInfo.GetBaseSystemInfo(),
                MessageType = GetBaseDocInfo.GetMesageTypeByMessageType(TypeOf),
                Message = GetDocInBase64(docsTypeForCreate)
            };
            doc.VisualizeContent = docsTypeForCreate.SourceContentInfo;
            // The body id comes from the input. The transaction builder passes the same id to the
            // SOAP signing data, so the envelope body and the signing settings refer to one id.
            using (var mesStream = XmlSerializerSupport.SerializeFssPutMessageRequest(GetBaseDocInfo.GetEnvelopeBodyInfo(subNotifyDesc.IdBody, request)))
            {
                // The envelope gets a fresh id and a name built from the enum member's name, e.g.
                // SubNotifyElnDoc_Soap.xml.
                var docContent = new Content
                {
                    InternalDocId = Guid.NewGuid(), // ID документа для которого подготавливаем обертку
                    OriginalFileName = $"{TypeOf}_Soap.xml",
                    FileExtention = ".xml"
                };
                _fileProvider.SaveDocToStorage(docContent, mesStream);
                doc.OriginalContent = docContent;
            }
            return doc;
        }
    

    
        /// <summary>
        /// Reads the source content from storage and returns it as Base64. The stream is rewound
        /// first when seekable, so a stream left at its end still yields the full file, and it is
        /// disposed after reading.
        /// </summary>
        private string GetDocInBase64(IDocsTypeForCreate docsTypeForCreate)
        {
            using (var docContext = _fileProvider.GetDocStream(docsTypeForCreate.SourceContentInfo))
            {
                if (docContext.CanSeek)
                    docContext.Seek(0, SeekOrigin.Begin);
                var docBytes = docContext.ConvertStreamToByte();
                return Convert.ToBase64String(docBytes);
            }
        }
        
    }
}
