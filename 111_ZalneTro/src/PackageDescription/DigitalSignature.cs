/*
 * Plain settable record of one signature: signer role, PKCS#7 flag and the file name of the
 * signature inside the archive.
 */
using ZalneTro.Abstractions.Container.PackageDescription;

namespace ZalneTro.PackageDescription
{
    public class DigitalSignature: IDigitalSignature
    {
        public string SignerRole { get; set; }
        public bool IsPkcs7Sign { get; set; }
        public string FileName { get; set; }
    }
}
