/*
 * Verifies detached PKCS#7 signatures by checking each entry in the document's DigitalSignatures
 * against the same content stream, which is loaded once through the content manager. Each
 * signature that yields signers becomes one CheckSignResult pairing the verdict with that
 * signature, so the result list can be shorter than the signature list. An exception from any
 * verification aborts the whole check and is rethrown as CheckSignException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Helper.Static.Common.Stream;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Managers;
using ZalneTro.Abstractions.Models.CheckSign;
using ZalneTro.Abstractions.Strategy.CheckSign;
using ZalneTro.Cryptography.Exceptions.Sign;
using IxdeTro.Interface;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;

namespace ZalneTro.Cryptography.Strategy.CheckSign
{
    internal class DetachCheckSign : ICheckSign
    {
        private readonly IIxdeTroVerifySignPkcs7 _pkcs7CheckSign;
        private readonly IDocumentContentManager _docContentManager;
        private readonly ILogger<DetachCheckSign> _logger;

        public DetachCheckSign(IIxdeTro crypto,
            IDocumentContentManager docContentManager,
            ILogger<DetachCheckSign> logger)
        {
            _pkcs7CheckSign = crypto.VerifySign.Pkcs7;
            _docContentManager = docContentManager;
            _logger = logger;
        }

        public async Task<IList<CheckSignResult>> Check(TransactionType transaction, IDocumentWithContent document)
        {
            var result = new List<CheckSignResult>();

            // With no signatures, this returns an empty list before the content is even loaded.
            if (document.DigitalSignatures.Count == 0)
            {
                return result;
            }

            var docStream = await _docContentManager.GetDocumentContent(transaction, document);

            try
            {
                foreach (var digitalSign in document.DigitalSignatures)
                {
                    // Both streams are rewound on every pass because the previous verification may
                    // have read the shared document stream forward. Without this, later signatures
                    // could be checked against a partly consumed stream.
                    docStream.SeekToBeginIfCan();
                    digitalSign.Content.SeekToBeginIfCan();

                    var verResult = _pkcs7CheckSign.VerifyDetached(docStream, digitalSign.Content, (IEnumerable<X509Certificate2Tx>)null);

                    // For example, three signatures where the second yields no signers give two
                    // results, one for the first and one for the third.
                    if (verResult.Signers != null && verResult.Signers.Any())
                    {
                        result.Add(new CheckSignResult
                        {
                            VerifyResult = verResult,
                            DigitalSignature = digitalSign,
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"При проверке Detach подписи к документу {document.OriginalFileName} произошла ошибка!");
                throw new CheckSignException(document, ex);
            }

            return result;
        }
    }
}
