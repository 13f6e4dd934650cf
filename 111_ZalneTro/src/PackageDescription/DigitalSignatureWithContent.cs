/*
 * Extends the signature record with a Stream that holds the signature bytes themselves.
 */
using System.IO;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace ZalneTro.PackageDescription
{
    public class DigitalSignatureWithContent : DigitalSignature, IDigitalSignatureWithContent
    {
        public Stream Content { get; set; }
    }
}
