/*
 * Shared flow for signature checks that give at most one result per document. Check loads the
 * document bytes through the content manager, rewinds them and asks the subclass's GetVerifyResult
 * for a verdict. It then turns that verdict into a list. A failure inside the verification call is
 * logged and rethrown as CheckSignException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using Helper.Static.Common.Stream;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Managers;
using ZalneTro.Abstractions.Models.CheckSign;
using ZalneTro.Abstractions.Strategy.CheckSign;
using ZalneTro.Cryptography.Exceptions.Sign;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.CheckSignDto;

namespace ZalneTro.Cryptography.Strategy.CheckSign
{
    internal abstract class BaseCheckSign : ICheckSign
    {
        protected readonly IIxdeTro _crypto;
        private readonly IDocumentContentManager _documentContentManager;
        private readonly ILogger<BaseCheckSign> _logger;

        public BaseCheckSign(IIxdeTro crypto, IDocumentContentManager documentContentManager, ILogger<BaseCheckSign> logger)
        {
            _crypto = crypto;
            _documentContentManager = documentContentManager;
            _logger = logger;
        }

        public async Task<IList<CheckSignResult>> Check(TransactionType transaction,
            IDocumentWithContent document)
        {
            var result = new List<CheckSignResult>();
            var docStream = await _documentContentManager.GetDocumentContent(transaction, document);

            // Rewinds in case the stream was already read, so verification starts at the first
            // byte wherever the stream supports seeking.
            docStream.SeekToBeginIfCan();

            IVerifyResult verResult = null;

            try
            {
                verResult = GetVerifyResult(docStream);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"При проверке подписи к документу {document.OriginalFileName} произошла ошибка!");
                throw new CheckSignException(document, ex);
            }

            // A verdict with no signers counts as unsigned, so the caller gets an empty list
            // rather than an error. Otherwise the list holds exactly one result with no
            // DigitalSignature set.
            if (verResult.Signers == null || !verResult.Signers.Any())
            {
                return result;
            }

            result.Add(new CheckSignResult { VerifyResult = verResult, });
            return result;
        }

        protected abstract IVerifyResult GetVerifyResult(Stream docStream);
    }
}
