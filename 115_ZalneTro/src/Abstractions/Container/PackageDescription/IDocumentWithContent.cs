/*
 * Adds the document body as a stream and uses signatures that also carry their own content.
 */
using System.IO;

namespace ZalneTro.Abstractions.Container.PackageDescription
{
    /// <summary>
    ///     Документ с содержимым
    /// </summary>
    public interface IDocumentWithContent : IDocumentBase<IDigitalSignatureWithContent>
    {
        Stream Content { get; set; }
    }
}
