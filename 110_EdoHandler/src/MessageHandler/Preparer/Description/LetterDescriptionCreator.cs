/*
 * Reads the letter description out of an unformal letter package. It uses the first document to
 * decide whether the flow is unformal, then finds the document that holds the letter, loads its
 * content into a stream and deserializes that XML into a LetterDescription. A null result means
 * either a formal flow or a package without the letter document.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using EdoHandler.MessageHandler.Models.Documents;
using Helper.Static.Common.Stream;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Abstractions.Managers;
using ZalneTro.Abstractions.Xml;

namespace EdoHandler.MessageHandler.Preparer.Description
{
    internal class LetterDescriptionCreator : ILetterDescriptionCreator
    {
        private readonly IUnformalDocFlowTypes _unformalDocFlowTypes;
        private readonly IDocumentContentManager _documentContentManager;
        protected readonly IXmlWithCacheSerializer _xmlWithCacheSerializer;

        public LetterDescriptionCreator(IUnformalDocFlowTypes unformalDocFlowTypes, IDocumentContentManager documentContentManager,
            IXmlWithCacheSerializer xmlWithCacheSerializer)
        {
            _unformalDocFlowTypes = unformalDocFlowTypes;
            _documentContentManager = documentContentManager;
            _xmlWithCacheSerializer = xmlWithCacheSerializer;
        }

        public async Task<LetterDescription> GetLetterDescription(TransactionType transactionType, IList<IDocumentWithContent> documents)
        {
            // documents.First() throws InvalidOperationException on an empty list. The flow type
            // comes from the first document's type, not from the transactionType argument.
            var docFlowType = documents.First().DocumentType.GetDocFlowType();
            if (!_unformalDocFlowTypes.IsUnformalDocFlowType(docFlowType))
                return null;

            // The letter document is matched by equality with the type that IUnformalDocFlowTypes
            // maps to this flow, and only the first match is used.
            var letterDocumentType = _unformalDocFlowTypes.GetDocument(docFlowType);
            var document = documents.FirstOrDefault(q => q.DocumentType.Equals(letterDocumentType));

            if (document == null)
                return null;

            return await GetLetterDescription(transactionType, document);
        }

        private async Task<LetterDescription> GetLetterDescription(TransactionType transactionType, IDocumentWithContent document)
        {
            // The content is fetched into a new stream, and SeekToBeginIfCan is called on it
            // before DeserializeToObject reads it.
            var stream = await _documentContentManager.GetDocumentContentInNewStream(transactionType, document);
            stream.SeekToBeginIfCan();

            return _xmlWithCacheSerializer.DeserializeToObject<LetterDescription>(stream);
        }
    }
}
