/*
 * Describes one signature of a document: the signer's role, the file that holds it and whether it
 * is PKCS#7.
 */
namespace ZalneTro.Abstractions.Container.PackageDescription
{
    /// <summary>
    ///     Подпись документа
    /// </summary>
    public interface IDigitalSignature
    {
        string SignerRole { get; set; }

        bool IsPkcs7Sign { get; set; }

        string FileName { get; set; }
    }
}
