/*
 * Template for signing strategies. Sign loads the document bytes through the content manager, lets
 * the subclass write a signature into a temporary stream, and rejects an empty result. It then
 * hands the stream to UseSignedStreamAsync, which by default makes it the document's new content.
 * The certificate request type is generic so that SOAP signing can use its own request type while
 * the other strategies share ISignCertificateRequest.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Helper.Static.Common.Stream;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Handlers.Requests;
using ZalneTro.Abstractions.Managers;
using ZalneTro.Abstractions.Strategy.Sign;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Cryptography.Exceptions.Sign;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;

namespace ZalneTro.Cryptography.Strategy.Sign
{
    internal abstract class BaseSign<TCertRequest> : ISign where TCertRequest : class
    {
        protected readonly IIxdeTro Crypto;
        protected readonly TCertRequest SignCertRequest;
        private readonly ILogger<BaseSign<TCertRequest>> _logger;
        private readonly ITempManager _tempManager;
        private readonly IDocumentContentManager _documentContentManager;

        protected BaseSign(TCertRequest certRequest, ILogger<BaseSign<TCertRequest>> logger, IIxdeTro crypto, ITempManager tempManager, IDocumentContentManager documentContentManager)
        {
            SignCertRequest = certRequest;
            _logger = logger;
            Crypto = crypto;
            _tempManager = tempManager;
            _documentContentManager = documentContentManager;
        }

        /// <summary>
        /// Subclasses write into signedStream and return the stream to keep. Sign checks the length
        /// of the returned stream, which need not be the one it passed in.
        /// </summary>
        protected abstract Task<Stream> GetSignedStreamAsync(Stream docStream, Stream signedStream);

        public async Task<bool> Sign(TransactionType transaction, IDocumentWithContent document)
        {
            try
            {
                // This is checked on every call rather than in the constructor. The
                // ArgumentNullException is caught below and wrapped in a SignException.
                if (SignCertRequest == null)
                {
                    throw new ArgumentNullException("При создании стратегии подписи не был задан объект запроса сертификата!");
                }

                var documentStream = await _documentContentManager.GetDocumentContent(transaction, document);
                var signedStream = _tempManager.CreateStream();

                // Rewound so the subclass signs the whole content, even if the stream was read
                // before.
                documentStream.SeekToBeginIfCan();
                signedStream = await GetSignedStreamAsync(documentStream, signedStream);

                if (signedStream.Length == 0)
                {
                    throw new SignException(document, "Получена подпись с нулевым размером!");
                }

                // This is reached only after the length check, so an empty signature never
                // replaces the content or joins the document.
                await UseSignedStreamAsync(signedStream, document);
            }
            catch (SignException exr)
            {
                _logger.LogError(exr, $"При подписи документа {document.OriginalFileName} произошла ошибка!");
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"При подписи документа {document.OriginalFileName} произошла ошибка.");
                throw new SignException(document, ex);
            }

            return true;
        }

        protected virtual async Task UseSignedStreamAsync(Stream signedStream, IDocumentWithContent document)
        {
            // Disposes the original content before the swap, so afterwards the document holds only
            // the signed stream.
            await document.Content.DisposeAsync();
            document.Content = signedStream;
        }
    }
}
