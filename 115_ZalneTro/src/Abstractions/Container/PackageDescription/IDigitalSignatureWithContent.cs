/*
 * Adds the signature bytes, as a stream, to the signature description.
 */
using System.IO;

namespace ZalneTro.Abstractions.Container.PackageDescription
{
    public interface IDigitalSignatureWithContent : IDigitalSignature
    {
        Stream Content { get; set; }
    }
}
