/*
 * SOAP encryption strategy built on BaseEncrypt. It refuses compressed documents and requires
 * exactly two certificates, which it hands to the library's Soap.Encrypt in reversed order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Handlers.Requests;
using ZalneTro.Abstractions.Temp;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;

namespace ZalneTro.Cryptography.Strategy.Encrypt
{
    internal class SoapEncrypt : BaseEncrypt
    {
        public SoapEncrypt(IEncryptCertificateRequest certRequest,
            ILogger<BaseEncrypt> logger,
            IIxdeTro crypto,
            ITempManager tempManager) :
            base(certRequest, logger, crypto, tempManager) { }

        protected override void CheckDocument(IDocumentWithContent document)
        {
            // This runs before encryption, and BaseEncrypt wraps the thrown Exception into an
            // EncryptException.
            if (document.IsDocCompress)
            {
                throw new Exception($"Для шифрования по алгоритму SOAP - документ должен быть распакован! Имя файла: {document.OriginalFileName}.");
            }
        }

        protected override void ConcreteEncrypt(Stream docStream, Stream tempEncryptedStream, IEnumerable<X509Certificate2Tx> certificates)
        {
            if (certificates == null)
            {
                throw new Exception("Не удалось зашифровать файл алгоритмом Soap: передано недостаточное количество сертификатов.");
            }

            // Null and any count other than two both fail; for example, three certificates give an
            // exception naming 3.
            if (certificates.Count() != 2)
            {
                throw new Exception($"Для операции Soap.Encrypt необходимо 2 серта, вместо этого {certificates.Count()}!");
            }

            // Argument order matters here: the certificate at index 1 goes third and the one at
            // index 0 goes fourth.
            _crypto.Encrypt.Soap.Encrypt(docStream, tempEncryptedStream, certificates.ElementAt(1), certificates.ElementAt(0));
        }
    }
}
