/*
 * Applies the same SOAP encryption rules as SoapEncrypt: compressed documents are refused and
 * exactly two certificates are required. The difference is that the content goes through the
 * library's Soap.EncryptEln20 call instead of Soap.Encrypt.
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
    internal class SoapEncrypt20 : BaseEncrypt
    {
        public SoapEncrypt20(IEncryptCertificateRequest certRequest,
            ILogger<BaseEncrypt> logger,
            IIxdeTro crypto,
            ITempManager tempManager) :
            base(certRequest, logger, crypto, tempManager) { }

        protected override void CheckDocument(IDocumentWithContent document)
        {
            // BaseEncrypt calls this before ConcreteEncrypt, so a compressed document never
            // reaches the library and fails as a wrapped EncryptException.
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

            // Count() walks the sequence each time it is called, here and again when the message
            // is built.
            if (certificates.Count() != 2)
            {
                throw new Exception($"Для операции Soap.EncryptEln20 необходимо 2 серта, вместо этого {certificates.Count()}!");
            }

            // As in SoapEncrypt, the certificate at index 1 is passed before the one at index 0.
            _crypto.Encrypt.Soap.EncryptEln20(docStream, tempEncryptedStream, certificates.ElementAt(1), certificates.ElementAt(0));
        }
    }
}
