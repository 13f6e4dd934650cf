/*
 * PKCS#7 encryption strategy. BaseEncrypt fetches the certificates, rewinds the content and swaps
 * in the result; this class passes the content, the output stream and all certificates to the
 * library.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Handlers.Requests;
using ZalneTro.Abstractions.Temp;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;

namespace ZalneTro.Cryptography.Strategy.Encrypt
{
    internal class Pkcs7Encrypt : BaseEncrypt
    {
        public Pkcs7Encrypt(IEncryptCertificateRequest certRequest,
            ILogger<BaseEncrypt> logger,
            IIxdeTro crypto,
            ITempManager tempManager) :
            base(certRequest, logger, crypto, tempManager) { }

        protected override void ConcreteEncrypt(Stream docStream,
            Stream tempEncryptedStream,
            IEnumerable<X509Certificate2Tx> certificates)
        {
            // Unlike the SOAP strategies, this method does no count or null check on the
            // certificates.
            _crypto.Encrypt.Pkcs7.Encrypt(docStream, tempEncryptedStream, certificates);
        }
    }
}
