/*
 * Unpacks the files embedded in an FSS message into separate documents of the same container.
 * UnpackAttachments acts only on Subscription and Notification doc flows. It picks the first
 * container document whose type is in _suppDocTypes, has IFssMessageProcessor unpack its message,
 * and parses the resulting XML with handlers chosen by doc flow. IDocumentFactory turns each
 * TC300Attachment found into a new document appended to container.Documents. The parse methods
 * build a fresh XmlParser and fresh handlers on each call, so no parsing state is shared between
 * calls.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using EdoHandler.MessageHandler.Common.XmlParser;
using EdoHandler.MessageHandler.Common.XmlParser.Interfaces;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.FssMessageProcessor;
using EdoHandler.MessageHandler.Models.Fss.FssXmlDecl.TC300;
using EdoHandler.MessageHandler.Preparer.AttachmentsUnpacking.FssAttachmentsXmlParserHandlers;
using EdoHandler.MessageHandler.Preparer.AttachmentsUnpacking.Impl;
using Helper.Static;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Factories.Container;
using DepartmentTypes = ZalneTro.Departments.DepartmentType;
using FssDocFlowType = ZalneTro.Departments.FSS.DocFlow.DocFlowType;
using DocTypeNotification = ZalneTro.Departments.FSS.DocFlow.Notification.DocumentType;
using DocTypeSubscription = ZalneTro.Departments.FSS.DocFlow.Subscription.DocumentType;

namespace EdoHandler.MessageHandler.Preparer.AttachmentsUnpacking.Fss
{
    /// <summary>
    /// Сервис распаковки вложений от контура ФСС
    /// </summary>
    public class FssAttachmentsUnpackingService 
        : AttachmentsUnpackingServiceBase<FssDocFlow, FssTransInfo>
    {
        /// <summary>
        /// Creates the documents that receive the unpacked attachment content.
        /// </summary>
        private readonly IDocumentFactory _documentFactory;

        private readonly IFssMessageProcessor _fssMessageProcessor;
        
        /// <summary>
        /// Департамент
        /// </summary>
        public override DepartmentType SupportDepartmentType => DepartmentTypes.Fss;

        /// <summary>
        /// Документы, вложения которые распаковываем
        /// </summary>
        private readonly DocumentType[] _suppDocTypes = new DocumentType[]
        {
            DocTypeNotification.SettlementsCertificate,
            DocTypeNotification.ActDeskAudit,
            DocTypeNotification.DecisionBringingResponsibilityDeskAudit,
            DocTypeNotification.RefusalBringingResponsibilityDeskAudit,
            DocTypeNotification.RequirementDocumentsDeskAudit,
            DocTypeNotification.DecisionReimbursementDeskAudit,
            DocTypeNotification.ActOnSiteInspection,
            DocTypeNotification.DecisionBringingResponsibilityOnSiteInspection,
            DocTypeNotification.RefusalBringingResponsibilityOnSiteInspection,
            DocTypeNotification.RequirementDocumentsOnSiteInspection,
            DocTypeNotification.DecisionReimbursementOnSiteInspection,
            DocTypeNotification.ClaimPaymentArrears,
            DocTypeNotification.DecisionPunishment,
            DocTypeNotification.ClaimReimbursement,
            
            DocTypeSubscription.ResponseToRequestDeskAudit,
            DocTypeSubscription.ResponseToRequestOnSiteInspection
        };
        
        public FssAttachmentsUnpackingService(IDocumentFactory documentFactory,
            IFssMessageProcessor fssMessageProcessor)
        {
            _documentFactory = documentFactory;
            _fssMessageProcessor = fssMessageProcessor;
        }
        
        /// <summary>
        /// Распаковка вложений
        /// </summary>
        public override async Task UnpackAttachments(IContainer container)
        {
            // Any other doc flow returns before anything is read, so GetTc300Attachments is
            // reached only for these two flows.
            if (!container.Package.DocFlowType.Equals(FssDocFlowType.Subscription) && !container.Package.DocFlowType.Equals(FssDocFlowType.Notification))
                return;
                
            // Берем документ, вложения которого поддерживаем
            var document = container.Documents.FirstOrDefault(doc =>
                _suppDocTypes.Contains(doc.DocumentType));

            // Only the first matching document is unpacked, and further supported documents in the
            // same container are ignored. A container without such a document is left unchanged.
            if (document == null)
                return;

            // The XML parsed below is the MessageContent stream returned here, not the raw content
            // of the document.
            var messageContent = await _fssMessageProcessor.UnpackFromMessage(document);

            var documentAttachments = GetTc300Attachments(messageContent.MessageContent,  container.Package.DocFlowType);

            // Subscription attachments become Attachment documents. Only two flows get this far,
            // so every other case here is Notification and yields Application documents.
            DocumentType attachmentDocumentType =
                container.Package.DocFlowType.Equals(FssDocFlowType.Subscription)
                    ? DocTypeSubscription.Attachment
                    : DocTypeNotification.Application;

            // Распаковка вложений
            if (documentAttachments != null)
            {
                foreach (var documentAttachment in documentAttachments)
                {
                    // Content passes through FromBase64IfNeed, and the resulting bytes back the
                    // new document's MemoryStream.
                    var content = documentAttachment.Content.FromBase64IfNeed();

                    var attachmentDoc = _documentFactory.CreateWithContent(attachmentDocumentType);
                    attachmentDoc.Content = new MemoryStream(content);
                    // No MIME type is derived from the extension: every unpacked attachment gets
                    // the fixed value unknown.
                    attachmentDoc.ContentType = "unknown";
                    // For Name act and Ext pdf this gives act.pdf. A null Ext concatenates as an
                    // empty string, giving act.
                    attachmentDoc.OriginalFileName = documentAttachment.Name + "." + documentAttachment.Ext;
                    // Attachments are appended in the order the handlers collected them.
                    container.Documents.Add(attachmentDoc);
                }
            }
        }
        
        /// <summary>
        /// Получить вложения из документа Notification
        /// </summary>
        public IEnumerable<TC300Attachment> GetNotificationDocumentAttachments(Stream content)
        {
            // A single handler targeting attachment elements collects both those elements and
            // their application children.
            IXmlParser xmlParser = new XmlParser();
            
            // Обработчик получения вложений
            var xmlHandler = new FssAttachmentsXmlParserHandler();
            
            xmlParser.ParseNotSetRootPathElement(content, xmlHandler);

            // A new list is returned even when nothing is found, so callers get an empty sequence
            // rather than null.
            var result = new List<TC300Attachment>();
            
            if (xmlHandler.Attachments != null)
                result.AddRange(xmlHandler.Attachments);
            
            return result;
        }
        
        /// <summary>
        /// Получить вложения из документа Subscription
        /// </summary>
        public IEnumerable<TC300Attachment> GetSubscriptionDocumentAttachments(Stream content)
        {
            IXmlParser xmlParser = new XmlParser();
            
            // Обработчик получения вложений из письма
            var xmlHandlerLetter = new FssLetterXmlParserHandler();
            
            // Обработчик получения вложений из provideDocs
            var xmlHandlerProvideDocs = new FssProvideDocsXmlParserHandler();
            
            // Both handlers go into a single parse call, so the stream is read once for both
            // letter and provideDocs/attachment elements.
            xmlParser.ParseNotSetRootPathElement(content, xmlHandlerLetter, xmlHandlerProvideDocs);

            // Letter attachments come first in the result, followed by those from provideDocs.
            var result = new List<TC300Attachment>();
            
            if (xmlHandlerLetter.Attachments != null)
                result.AddRange(xmlHandlerLetter.Attachments);
            
            if (xmlHandlerProvideDocs.Attachments != null)
                result.AddRange(xmlHandlerProvideDocs.Attachments);
            
            return result;
        }

        /// <summary>
        /// Получить список вложений из документа фсс 
        /// </summary>
        private IEnumerable<TC300Attachment>? GetTc300Attachments(Stream content, DocFlowType docFlowType)
        {
            //Извлечение вложений из контента сообщения
            if (docFlowType.Equals(FssDocFlowType.Subscription))
            {
                return GetSubscriptionDocumentAttachments(content);
            }
            
            if (docFlowType.Equals(FssDocFlowType.Notification))
            {
                return GetNotificationDocumentAttachments(content);
            }

            // Any other doc flow yields null, which UnpackAttachments skips through its null
            // check.
            return default;
        }
    }
}
