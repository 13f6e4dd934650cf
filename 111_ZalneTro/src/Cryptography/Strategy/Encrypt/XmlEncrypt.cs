/*
 * Encrypts a document stream as XML to exactly one recipient certificate. ConcreteEncrypt receives
 * the source stream, a temporary output stream and the certificates, and hands them to the crypto
 * service's XML encryptor.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Handlers.Requests;
using ZalneTro.Abstractions.Temp;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;

namespace ZalneTro.Cryptography.Strategy.Encrypt
{
    /// <summary>
    /// XML Encryption to the single certificate the request returns.
    /// </summary>
    internal class XmlEncrypt : BaseEncrypt
    {
        public XmlEncrypt(IEncryptCertificateRequest certRequest,
            ILogger<BaseEncrypt> logger,
            IIxdeTro crypto,
            ITempManager tempManager) :
            base(certRequest, logger, crypto, tempManager) { }

        protected override void ConcreteEncrypt(Stream docStream,
            Stream tempEncryptedStream,
            IEnumerable<X509Certificate2Tx> certificates)
        {
            // Single() throws InvalidOperationException when the sequence is empty or holds more
            // than one certificate, so this strategy works only with exactly one recipient.
            _crypto.Encrypt.Xml.Encrypt(docStream, tempEncryptedStream, certificates.Single());
        }
    }
}
