/*
 * Creates new document description objects for a given document type, either the plain kind or the
 * kind that also carries content, with no shared state.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.PackageDescription;

namespace ZalneTro.Factories
{
    internal class DocumentFactory : IDocumentFactory
    {
        public IDocumentWithContent CreateWithContent(DocumentType type)
        {
            return new DocumentWithContent(type);
        }

        public IDocument Create(DocumentType type)
        {
            return new Document(type);
        }
    }
}
