/*
 * Concrete document without content whose signatures are plain IDigitalSignature items; all its
 * behaviour comes from DocumentBase.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace ZalneTro.PackageDescription
{
    internal class Document: DocumentBase<IDigitalSignature> , IDocument
    {
        public Document(DocumentType type): base(type)
        {
        }
    }
}
