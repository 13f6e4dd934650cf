/*
 * XML decryption from an encrypted key and encrypted data into a stream, either against a set of
 * candidate certificates or against a single one.
 */
namespace IxdeTro.InternalInterfaces
{
    using System.Collections.Generic;
    using System.IO;
    using Interface.Data.InternalAbstract;

    internal interface IDecryptHelper
    {
        void DecryptXml(byte[] bEncryptedKey, byte[] bEncryptedData, Stream destination, IEnumerable<X509Certificate2Tx> certEncrypts);
        void DecryptXml(byte[] bEncryptedKey, byte[] bEncryptedData, Stream destination, X509Certificate2Tx certToDecrypt);
    }
}
