using System.Collections.Generic;
using System.IO;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Strategy.Decrypt;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Crypt.DecryptOperations;
using IxdeTro.Interface.Data.InternalAbstract;

namespace ZalneTro.Cryptography.Strategy.Decrypt
{
    /// <summary>
    /// Thin adapter. It takes the XML decryptor from IIxdeTro once, at construction, and
    /// passes the two streams through.
    /// </summary>
    internal class XmlDecrypt : IDecrypt
    {
        private readonly IIxdeTroDecryptXml _xmlDecrypt;
        private readonly ILogger<XmlDecrypt> _logger;

        public XmlDecrypt(IIxdeTro crypto, ILogger<XmlDecrypt> logger)
        {
            _logger = logger;
            _xmlDecrypt = crypto.Decrypt.Xml;
        }

        public void Decrypt(Stream encryptedStream,
            Stream decryptedStream,
            IList<X509Certificate2Tx> decryptCerts = null)
        {
            _xmlDecrypt.Decrypt(encryptedStream, decryptedStream);
        }
    }
}
