/*
 * Document variant used when reading or writing archives: its signatures carry content streams,
 * and Content holds the document's own bytes.
 */
using System.IO;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace ZalneTro.PackageDescription
{
    internal class DocumentWithContent : DocumentBase<IDigitalSignatureWithContent>, IDocumentWithContent
    {
        public DocumentWithContent(DocumentType type): base(type)
        {
        }

        public Stream Content { get; set; }
    }
}
