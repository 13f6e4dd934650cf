/*
 * Decrypts a PKCS#7 enveloped stream by handing the encrypted stream and the output stream to the
 * library's PKCS#7 decryptor.
 */
using System.Collections.Generic;
using System.IO;
using ZalneTro.Abstractions.Strategy.Decrypt;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Crypt.DecryptOperations;
using IxdeTro.Interface.Data.InternalAbstract;

namespace ZalneTro.Cryptography.Strategy.Decrypt
{
    /// <summary>
    /// Thin adapter. It takes the PKCS#7 decryptor from IIxdeTro once, at construction.
    /// </summary>
    internal class Pkcs7Decrypt : IDecrypt
    {
        private readonly IIxdeTroDecryptPkcs7 _pkcs7Decrypt;

        public Pkcs7Decrypt(IIxdeTro crypto)
        {
            _pkcs7Decrypt = crypto.Decrypt.Pkcs7;
        }

        public void Decrypt(Stream encryptedStream,
            Stream decryptedStream,
            IList<X509Certificate2Tx> decryptCerts = null)
        {
            // There is no rewinding, logging or retry here, so failures from the library reach the
            // caller unchanged.
            _pkcs7Decrypt.Decrypt(encryptedStream, decryptedStream);
        }
    }
}
