/*
 * Converts FSS document-flow documents to and from SOAP message envelopes whose payload is the
 * document content encoded as Base64. Two lists decide which document types are handled. Types in
 * the pack/unpack list can be wrapped into an outgoing PutMessageRequest envelope and read back.
 * Types in the unpack-only list can only be read, and they come in a different incoming envelope
 * shape. Packing looks up a numeric message type for each document type and serializes through the
 * caching XML serializer with fixed namespace prefixes. Unpacking first asks the content manager
 * to unpack the document, then picks the envelope class by list membership and decodes the payload
 * into a temporary stream.
 */
using EdoHandler.MessageHandler.Interface.Factories.Preparer.FssMessageProcessor;
using EdoHandler.MessageHandler.Models.DocumentPraparer;
using FssXmlDecl.Pvso.PutMessageRequest;
using FssXmlDecl.Pvso.PvsoSoapSedo;
using CommonXmlDecl.SoapDecl.Support;
using Helper.Static.Common.Stream;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using MK.ResultAdapter;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Managers;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;
using FSS = ZalneTro.Departments.FSS;

namespace EdoHandler.MessageHandler.Preparer.FssMessageProcessor
{
    public class FssMessageProcessor : IFssMessageProcessor
    {
        /// <summary>
        /// Document types accepted only for unpacking. GetFssMessageFromStream reads these as
        /// SoapEnvelopePvsoSedo, which is the only branch that fills Uuid, NeedConfirm and
        /// MessageDate.
        /// </summary>
        private readonly List<DocumentType> _supportedUnpackDocuments = new List<DocumentType>
        {
            FSS.DocFlow.Notification.DocumentType.NoticeFSS,
            FSS.DocFlow.Notification.DocumentType.NotificationStatusELN,
            FSS.DocFlow.Notification.DocumentType.InformationDataInconformity,
            FSS.DocFlow.Notification.DocumentType.NotificationChangeEln,
            FSS.DocFlow.Notification.DocumentType.NotificationStatusPayment,
            FSS.DocFlow.Notification.DocumentType.RequestCheckData,
            FSS.DocFlow.Notification.DocumentType.SettlementsCertificate,
            FSS.DocFlow.Notification.DocumentType.ActDeskAudit,
            FSS.DocFlow.Notification.DocumentType.DecisionBringingResponsibilityDeskAudit,
            FSS.DocFlow.Notification.DocumentType.RefusalBringingResponsibilityDeskAudit,
            FSS.DocFlow.Notification.DocumentType.RequirementDocumentsDeskAudit,
            FSS.DocFlow.Notification.DocumentType.DecisionReimbursementDeskAudit,
            FSS.DocFlow.Notification.DocumentType.ActOnSiteInspection,
            FSS.DocFlow.Notification.DocumentType.DecisionBringingResponsibilityOnSiteInspection,
            FSS.DocFlow.Notification.DocumentType.RefusalBringingResponsibilityOnSiteInspection,
            FSS.DocFlow.Notification.DocumentType.RequirementDocumentsOnSiteInspection,
            FSS.DocFlow.Notification.DocumentType.DecisionReimbursementOnSiteInspection,
            FSS.DocFlow.Notification.DocumentType.ClaimPaymentArrears,
            FSS.DocFlow.Notification.DocumentType.DecisionPunishment,
            FSS.DocFlow.Notification.DocumentType.ClaimReimbursement,
            FSS.DocFlow.Subscription.DocumentType.ResultOfRegistrationInformation,
            FSS.DocFlow.Subscription.DocumentType.ResultProcessingReplyToCheckRequest,
            FSS.DocFlow.Subscription.DocumentType.ResultProcessingInfoLifeEvent,
            FSS.DocFlow.Subscription.DocumentType.ProcessingResultNoticeOfTerminationOfCareLeave,
            FSS.DocFlow.Subscription.DocumentType.PayoutStatus,
            FSS.DocFlow.Subscription.DocumentType.ResultRegistrationAppCertificateSettlements,
            FSS.DocFlow.Subscription.DocumentType.ProcessingMessageErrors,
            FSS.DocFlow.Subscription.DocumentType.NotificationAcceptanceDeskAudit,
            FSS.DocFlow.Subscription.DocumentType.NotificationAcceptanceOnSiteInspection,
            FSS.DocFlow.Subscription.DocumentType.ResultOfSalaryInformationRequest
        };

        /// <summary>
        /// Document types that can be both packed and unpacked. Each one has an entry in
        /// _messageTypeDictionary, and PackToMessage relies on that because its indexer lookup
        /// throws KeyNotFoundException for a missing key. A type added here needs a matching
        /// dictionary entry.
        /// </summary>
        private readonly List<DocumentType> _supportedPackUnpackDocuments = new List<DocumentType>
        {
            FSS.DocFlow.Subscription.DocumentType.SubscriptionNotificationEmployeeELN,
            FSS.DocFlow.Subscription.DocumentType.UnsubscriptionNotificationEmployeeELN,
            FSS.DocFlow.Subscription.DocumentType.SubscriptionNotificationELN,
            FSS.DocFlow.Subscription.DocumentType.UnsubscriptionNotificationELN,
            FSS.DocFlow.Subscription.DocumentType.PayoutStatusRequest,
            FSS.DocFlow.Subscription.DocumentType.InformationAboutLifeEvents,
            FSS.DocFlow.Subscription.DocumentType.InformationAboutInsured,
            FSS.DocFlow.Subscription.DocumentType.NoticeOfTerminationOfCareLeave,
            FSS.DocFlow.Subscription.DocumentType.ResponseRequestCheck,
            FSS.DocFlow.Notification.DocumentType.ReadingConfirmation,
            FSS.DocFlow.Subscription.DocumentType.ApplicationCertificateSettlements,
            FSS.DocFlow.Subscription.DocumentType.ResponseToRequestDeskAudit,
            FSS.DocFlow.Subscription.DocumentType.ResponseToRequestOnSiteInspection,
            FSS.DocFlow.Subscription.DocumentType.ReadingConfirmation,
            FSS.DocFlow.Subscription.DocumentType.SalaryInformationRequest
        };

        /// <summary>
        /// Message type number written into PutMessageRequest.MessageType for each packable
        /// document type. Keys must be unique or the initializer throws when the object is
        /// constructed. The two ReadingConfirmation entries are distinct keys from the Notification
        /// and Subscription groups, and they share the value 6.
        /// </summary>
        private readonly IDictionary<DocumentType, int> _messageTypeDictionary =
            new Dictionary<DocumentType, int>
            {
                {FSS.DocFlow.Subscription.DocumentType.SubscriptionNotificationEmployeeELN, 3},
                {FSS.DocFlow.Subscription.DocumentType.UnsubscriptionNotificationEmployeeELN, 4},
                {FSS.DocFlow.Notification.DocumentType.ReadingConfirmation, 6},
                {FSS.DocFlow.Subscription.DocumentType.ReadingConfirmation, 6},
                {FSS.DocFlow.Subscription.DocumentType.SubscriptionNotificationELN, 7},
                {FSS.DocFlow.Subscription.DocumentType.UnsubscriptionNotificationELN, 8},
                {FSS.DocFlow.Subscription.DocumentType.PayoutStatusRequest, 84},
                {FSS.DocFlow.Subscription.DocumentType.InformationAboutInsured, 86},
                {FSS.DocFlow.Subscription.DocumentType.ResponseRequestCheck, 101},
                {FSS.DocFlow.Subscription.DocumentType.NoticeOfTerminationOfCareLeave, 104},
                {FSS.DocFlow.Subscription.DocumentType.InformationAboutLifeEvents, 109},
                {FSS.DocFlow.Subscription.DocumentType.ResponseToRequestDeskAudit, 313},
                {FSS.DocFlow.Subscription.DocumentType.ResponseToRequestOnSiteInspection, 314},
                {FSS.DocFlow.Subscription.DocumentType.ApplicationCertificateSettlements, 317},
                {FSS.DocFlow.Subscription.DocumentType.SalaryInformationRequest, 320},
            };

        /// <summary>
        /// Supplies the writable streams that hold decoded message payloads.
        /// </summary>
        private readonly ITempManager _tempManager;
        private readonly IXmlWithCacheSerializer _xmlWithCacheSerializer;
        /// <summary>
        /// Turns the stored document into the raw envelope stream before deserialization.
        /// </summary>
        private readonly IDocumentContentManager _documentContentManager;

        public FssMessageProcessor(ITempManager tempManager,
                                   IXmlWithCacheSerializer xmlWithCacheSerializer,
                                   IDocumentContentManager documentContentManager)
        {
            _tempManager = tempManager;
            _xmlWithCacheSerializer = xmlWithCacheSerializer;
            _documentContentManager = documentContentManager;
        }

        /// <summary>
        /// True only for the pack/unpack list; the unpack-only list is not consulted.
        /// </summary>
        public bool SupportPack(DocumentType documentType)
        {
            return _supportedPackUnpackDocuments.Contains(documentType);
        }

        /// <summary>
        /// Accepts the union of both lists, so every packable type is also unpackable.
        /// </summary>
        public bool SupportUnpack(DocumentType documentType)
        {
            return _supportedPackUnpackDocuments.Contains(documentType) ||
                   _supportedUnpackDocuments.Contains(documentType);
        }

        /// <summary>
        /// Builds the outgoing envelope. The recipient registration number comes from the document
        /// dictionary under the FcRns flag, the whole content stream is read to bytes and
        /// Base64-encoded, and the message type is looked up by document type. Unsupported types
        /// are rejected first with NotSupportedException, so the dictionary lookup cannot miss for
        /// them.
        /// </summary>
        public Stream PackToMessage(IDocumentWithContent document, Dictionary mainDicDoc)
        {
            if (!SupportPack(document.DocumentType))
                throw new System.NotSupportedException($"Тип документа {document.DocumentType}: упаковка не поддерживается!");

            // Whatever FirstOrDefaultTx returns here is used unchanged as RecipientId and appended
            // to the envelope Id.
            var rns = mainDicDoc.FirstOrDefaultTx(MK.ResultAdapter.Const.MkFlagsConst.FcRns);
            var message = System.Convert.ToBase64String(document.Content.GetBytesFromStream());
            var messageType = _messageTypeDictionary[document.DocumentType];

            return SerializeEnvelope(CreateEnvelope(rns, message, messageType));
        }

        /// <summary>
        /// Rejects types outside both lists, then lets the content manager produce the envelope
        /// stream and parses it according to which list the type belongs to.
        /// </summary>
        public async Task<FssMessage> UnpackFromMessage(IDocumentWithContent document)
        {
            if (!SupportUnpack(document.DocumentType))
                throw new System.NotSupportedException($"Тип документа {document.DocumentType}: распаковка не поддерживается!");

            var stream = await _documentContentManager.UnpackDocument(document);

            return await GetFssMessageFromStream(stream, document.DocumentType);
        }

        /// <summary>
        /// Only the recipient, the Base64 payload and the message type vary; SystemInfo and
        /// InteractionType are fixed. The body Id is "RNS_" followed by the registration number, so
        /// rns "123" gives "RNS_123". A null rns gives "RNS_" because C# concatenation treats null
        /// as empty.
        /// </summary>
        private PutMessageRequestEnvelopeBody CreateEnvelope(string rns, string message, int messageType)
        {
            return new PutMessageRequestEnvelopeBody()
            {
                Body = new PutMessageRequestBody()
                {
                    Id = "RNS_" + rns,
                    PutMessageRequest = new PutMessageRequest()
                    {
                        SystemInfo = new SystemInfo()
                        {
                            SoftwareVersion = "5.4.0",
                            Software = "soap web module",
                            SpecVersion = "1.0"
                        },
                        InteractionType = 2,
                        RecipientId = rns,
                        Message = message,
                        MessageType = messageType
                    }

                }
            };
        }

        /// <summary>
        /// Serializes as UTF-8 with the v01 and soapenv prefixes from
        /// GetNameSpaceForPutMessageRequest; the returned stream comes from the serializer.
        /// </summary>
        private Stream SerializeEnvelope(PutMessageRequestEnvelopeBody envelope)
        {
            return _xmlWithCacheSerializer.SerializeXml(envelope,
                                                        Encoding.UTF8,
                                                        GetNameSpaceForPutMessageRequest());
        }

        /// <summary>
        /// Chooses the envelope class by list membership rather than by inspecting the XML.
        /// Unpack-only types are read as incoming SEDO envelopes, and every other type is read as
        /// the PutMessageRequest shape that PackToMessage produces. In both branches the Base64
        /// payload is decoded into a fresh stream.
        /// </summary>
        private async Task<FssMessage> GetFssMessageFromStream(Stream stream, DocumentType documentType)
        {
            // Rewinds because the unpacked stream may be left positioned after writing; a
            // non-seekable stream is read from its current position.
            stream.SeekToBeginIfCan();

            if (_supportedUnpackDocuments.Contains(documentType))
            {
                var envelope = _xmlWithCacheSerializer.DeserializeToObject<SoapEnvelopePvsoSedo>(stream);

                // A missing Uuid becomes an empty string, so consumers always get a non-null value
                // from this branch.
                return new FssMessage()
                {
                    Uuid = envelope.Body.SedoMessage.Result.Uuid ?? string.Empty,
                    Rns = envelope.Body.SedoMessage.Result.RecipientId,
                    TypeMessage = envelope.Body.SedoMessage.Result.MessageType,
                    MessageContent = await CreateMessageStream(envelope.Body.SedoMessage.Result.Message),
                    NeedConfirm = envelope.Body.SedoMessage.Result.NeedConfirm,
                    MessageDate = envelope.Body.SedoMessage.Result.MessageDate
                };
            }
            else
            {
                var envelope = _xmlWithCacheSerializer.DeserializeToObject<PutMessageRequestEnvelopeBody>(stream);

                // The PutMessageRequest envelope carries no UUID, confirmation flag or date, so
                // Uuid is empty and NeedConfirm and MessageDate keep their default values.
                return new FssMessage()
                {
                    Uuid = string.Empty,
                    Rns = envelope.Body.PutMessageRequest.RecipientId,
                    TypeMessage = envelope.Body.PutMessageRequest.MessageType,
                    MessageContent = await CreateMessageStream(envelope.Body.PutMessageRequest.Message),
                };
            }
        }

        /// <summary>
        /// Decodes the Base64 payload into a temporary stream and rewinds it so the caller reads
        /// from the first byte. Convert.FromBase64String throws FormatException on malformed input,
        /// and an empty string yields an empty stream. The temp manager creates the stream, which
        /// is then handed to the caller inside FssMessage.
        /// </summary>
        private async Task<Stream> CreateMessageStream(string base64Message)
        {
            var bytes = System.Convert.FromBase64String(base64Message);
            var messageStream = _tempManager.CreateStream();

            await messageStream.WriteAsync(bytes, 0, bytes.Length);
            messageStream.SeekToBeginIfCan();

            return messageStream;
        }

        /// <summary>
        /// Prefix map used when serializing, so the output uses v01 for the FSS SEDO types
        /// namespace and soapenv for the SOAP envelope namespace instead of generated prefixes.
        /// </summary>
        private static System.Xml.Serialization.XmlSerializerNamespaces GetNameSpaceForPutMessageRequest()
        {
            var ns = new System.Xml.Serialization.XmlSerializerNamespaces();
            ns.Add("v01", "http://www.fss.ru/integration/types/sedo/v01");
            ns.Add("soapenv",
                   "http://schemas.xmlsoap.org/soap/envelope/");
            return ns;
        }
    }
}
