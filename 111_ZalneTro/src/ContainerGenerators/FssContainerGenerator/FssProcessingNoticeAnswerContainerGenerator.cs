/*
 * Answers the ProcessingNotice transaction of the main economic activity confirmation flow with
 * one SOAP request that asks for a result by id. Nothing is copied from the incoming container.
 * CopyContainerData builds the envelope from additionalData through CreateEnvelope and serializes
 * it with SerializeEnvelope into a RequestResult document with content type "SOAP_XML". It also
 * replaces the new container's SystemSender. The work is synchronous, so an already completed task
 * is returned.
 */
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;
using ZalneTro.ContainerGenerators.Internal;
using ZalneTro.PackageDescription;
using ZalneTro.PackageDescription.Xml.FssAnswers;
using MainEconomicActivity = ZalneTro.Departments.FSS.DocFlow.ConfirmationOfTheMainEconomicActivity;

namespace ZalneTro.ContainerGenerators.FssContainerGenerator
{
    /// <inheritdoc cref="IAnswerContainerGeneratorTransaction" />
    // ReSharper disable once ClassNeverInstantiated.Global
    internal class FssProcessingNoticeAnswerContainerGenerator :
        IAnswerContainerGeneratorTransaction
    {
        /// <summary>
        /// Фабрика создания документов.
        /// </summary>
        private readonly IDocumentFactory _documentFactory;

        /// <summary>
        /// Временный менеджер.
        /// </summary>
        private readonly ITempManager _tempManager;

        /// <summary>
        /// Сериализатор xml
        /// </summary>
        private readonly IXmlWithCacheSerializer _xmlWithCacheSerializer;

        public FssProcessingNoticeAnswerContainerGenerator(
            IDocumentFactory documentFactory, 
            ITempManager tempManager, 
            IXmlWithCacheSerializer xmlWithCacheSerializer)
        {
            _documentFactory = documentFactory;
            _tempManager = tempManager;
            _xmlWithCacheSerializer = xmlWithCacheSerializer;
        }

        public TransactionType SupportTransactionType { get; } = MainEconomicActivity.TransactionType.ProcessingNotice;

        public Task CopyContainerData(
            IContainer newContainer, 
            IContainer oldContainer, 
            string additionalData)
        {
            // oldContainer is never read; the answer depends only on additionalData.
            var resultRequestDoc = _documentFactory.CreateWithContent(
                ZalneTro.Departments.FSS.DocFlow.ConfirmationOfTheMainEconomicActivity.DocumentType.RequestResult);
            
            resultRequestDoc.Content = SerializeEnvelope(CreateEnvelope(additionalData));
            resultRequestDoc.ContentType = "SOAP_XML";
            newContainer.Documents.Add(resultRequestDoc);
            // A new Subject is assigned, overwriting any system sender the new container already
            // had. Its Id and Type are fixed strings.
            newContainer.Package.SystemSender = new Subject()
            {
                Id = "tax",
                Type = "оператор"
            };
            return Task.CompletedTask;
        }

        /// <summary>
        /// Сериализвать конверт СОАП.
        /// </summary>
        /// <param name="envelope">RequestResult</param>
        private Stream SerializeEnvelope(Envelope envelope)
        {
            _tempManager.CreateStream();
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("s", "http://schemas.xmlsoap.org/soap/envelope/");
            ns.Add("wsu", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd");
           // The envelope is written in UTF-8 with the "s" and "wsu" prefixes, unlike the
           // windows-1251 Cyrovel notices.
           return _xmlWithCacheSerializer.SerializeXml(envelope, Encoding.UTF8, ns);
        }
        
        /// <summary>
        /// Создать конверт СОАП.
        /// </summary>
        /// <param name="additionalData">Id запроса</param>
        private Envelope CreateEnvelope(string additionalData)
        {
            // additionalData is placed in RequestId without any check. Software and
            // SoftwareVersion are empty strings, SpecVersion is fixed at "1.0", and the body's Id
            // is set to "Body".
            var body = new Body()
            {
                GetResultByIdRequest = new GetResultByIdRequest()
                {
                    SystemInfo = new SystemInfo()
                    {
                        Software = "",
                        SoftwareVersion = "",
                        SpecVersion = "1.0"
                    },
                    RequestId = additionalData
                },
                Id = "Body"
            };
            // The envelope carries only the body; no other part of it is set here.
            var envelope = new Envelope()
            {
                Body = body
            };
            return envelope;
        } 
    }
}
