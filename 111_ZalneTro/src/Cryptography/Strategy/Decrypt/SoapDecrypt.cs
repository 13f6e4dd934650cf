/*
 * Decrypts a SOAP-format stream. It tries first without certificates and, if that throws, tries
 * once more with the certificates the caller supplied.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Helper.Static.Common.Stream;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Strategy.Decrypt;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Crypt.DecryptOperations;
using IxdeTro.Interface.Data.InternalAbstract;

namespace ZalneTro.Cryptography.Strategy.Decrypt
{
    internal class SoapDecrypt : IDecrypt
    {
        private readonly IIxdeTroDecryptSoap _soapDecrypt;
        private readonly ILogger<SoapDecrypt> _logger;

        public SoapDecrypt(IIxdeTro crypto, ILogger<SoapDecrypt> logger)
        {
            _logger = logger;
            _soapDecrypt = crypto.Decrypt.Soap;
        }

        public void Decrypt(Stream encryptedStream,
            Stream decryptedStream,
            IList<X509Certificate2Tx> decryptCerts = null)
        {
            try
            {
                _soapDecrypt.Decrypt(encryptedStream, decryptedStream);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Не удалось расшифровать файл без сертификатов");

                // The retry happens only when certificates were passed. An exception from the
                // retry is neither logged nor wrapped here.
                if (decryptCerts != null)
                {
                    // Both streams go back to the start, so the retry reads the whole input again
                    // and writes from the first byte of the output rather than after whatever the
                    // failed attempt wrote.
                    encryptedStream.SeekToBeginIfCan();
                    decryptedStream.SeekToBeginIfCan();

                    _soapDecrypt.Decrypt(encryptedStream, decryptedStream, decryptCerts);
                }
                else
                {
                    _logger.LogError("При расшифровке не переданы сертификаты. Выходим.");
                    // throw; rethrows the first failure with its original stack trace.
                    throw;
                }
            }
        }
    }
}
