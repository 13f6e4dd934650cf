/*
 * Template for encryption strategies. Encrypt fetches the recipient certificates, runs the
 * subclass's CheckDocument and ConcreteEncrypt into a fresh temporary stream, and on success swaps
 * that stream in as the document's content. Subclasses supply only the format-specific library
 * call and an optional precondition.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Helper.Static.Common.Stream;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Handlers.Requests;
using ZalneTro.Abstractions.Strategy.Encrypt;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Cryptography.Exceptions.Encrypt;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;

namespace ZalneTro.Cryptography.Strategy.Encrypt
{
    internal abstract class BaseEncrypt : IEncrypt
    {
        protected readonly IIxdeTro _crypto;
        private readonly IEncryptCertificateRequest _encryptCertRequest;
        private readonly ILogger<BaseEncrypt> _logger;
        private readonly ITempManager _tempManager;

        public BaseEncrypt(IEncryptCertificateRequest certRequest,
            ILogger<BaseEncrypt> logger,
            IIxdeTro crypto,
            ITempManager tempManager)
        {
            _encryptCertRequest = certRequest;
            _logger = logger;
            _crypto = crypto;
            _tempManager = tempManager;
        }

        public async Task<bool> Encrypt(IDocumentWithContent document)
        {
            try
            {
                var encryptCerts = await _encryptCertRequest.GetCertificates();

                var tempEncryptedStream = _tempManager.CreateStream();
                // Rewinds the plaintext so ConcreteEncrypt reads the document from its first byte.
                document.Content.SeekToBeginIfCan();

                // CheckDocument runs after the certificates are fetched and the temp stream is
                // created. A plain Exception thrown by it reaches the general catch below and is
                // wrapped there.
                CheckDocument(document);
                ConcreteEncrypt(document.Content, tempEncryptedStream, encryptCerts);

                // This throws only when the encrypted output is empty; with Length 0, the second
                // clause holds for any content length.
                if (tempEncryptedStream.Length == 0 && tempEncryptedStream.Length <= document.Content.Length)
                {
                    throw new EncryptException(document, "Контент зашифрованного файла нулевой или меньше, чем исходный файл");
                }

                // The old content is disposed before being replaced. After a successful call,
                // document.Content is the temp stream and the plaintext stream is no longer
                // usable.
                await document.Content.DisposeAsync();
                document.Content = tempEncryptedStream;
            }
            catch (Exceptions.Encrypt.EncryptException exr)
            {
                _logger.LogError(exr, "Ошибка при шифровании файла");
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception is logged with the file name and replaced by an
                // EncryptException built from its message.
                _logger.LogError(ex, $"При шифровании документа {document.OriginalFileName} произошла ошибка.");
                throw new EncryptException(document, ex.Message);
            }

            return true;
        }

        protected virtual void CheckDocument(IDocumentWithContent document) { }

        protected abstract void ConcreteEncrypt(Stream docStream, Stream tempEncryptedStream, IEnumerable<X509Certificate2Tx> certificates);
    }
}
