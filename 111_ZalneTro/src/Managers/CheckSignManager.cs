/*
 * Verifies the signatures of documents in an incoming container, using a strategy chosen for each
 * document type from the transaction type. The container overload calls the single-document
 * overload for each document. The single-document overload resolves a strategy through
 * GetCheckSignStrategy, rewinds the content, runs the check and registers every signer certificate
 * with the dispose manager. The dispose manager, not the caller, releases those certificates.
 * Exceptions are logged and rethrown.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Factories.Strategy;
using ZalneTro.Abstractions.Managers;
using ZalneTro.Abstractions.Models.CheckSign;
using ZalneTro.Abstractions.Strategy.CheckSign;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Helpers.Abstractions.Choosers;
using Helper.Static.Common.Stream;
using IxdeTro.Interface.Data.CheckSignDto;
using IxdeTro.Interface.Data.InternalAbstract;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Enums;

namespace ZalneTro.Managers
{
    internal class CheckSignManager : ICheckSignManager
    {
        private readonly ILogger<CheckSignManager> _logger;
        private readonly ICheckSignFactory _checkSignFactory;
        private readonly IDisposeManager _disposeManager;

        public CheckSignManager(ILogger<CheckSignManager> logger, ICheckSignFactory checkSignFactory, IDisposeManager disposeManager)
        {
            _logger = logger;
            _checkSignFactory = checkSignFactory;
            _disposeManager = disposeManager;
        }

        /// <summary>
        /// Проверяет подписи всех документов ВХОДЯЩЕГО контейнера
        /// </summary>
        /// <param name="container">Упакованный контейнер</param>
        public async Task<IList<CheckSignDocumentResult>> CheckSign(IContainer container)
        {
            var result = new List<CheckSignDocumentResult>();
            foreach (var document in container.Documents)
            {
                var check = await CheckSign(container.Package.TransactionType, document);
                // Documents with no strategy, or with no results, come back as an empty list and
                // are left out. The returned list can therefore be shorter than
                // container.Documents.
                if (check.Count != 0)
                {
                    var checkResult = new CheckSignDocumentResult
                    {
                        Document = document,
                        Signs = check
                    };
                    result.Add(checkResult);
                }
            }
            return result;
        }

        /// <summary>
        /// Проверяет подписи входящего документа
        /// </summary>
        /// <param name="transaction">Транзакция, в которой произведенны подписи</param>
        /// <param name="document">Документ, подписи которого должны быть проверенны</param>
        /// <returns>Возвращает результат проверки подписей или пустой список</returns>
        public async Task<IList<CheckSignResult>> CheckSign(TransactionType transaction, IDocumentWithContent document)
        {
            try
            {
                var checkStrategy = GetCheckSignStrategy(transaction, document.DocumentType);
                if (checkStrategy is null)
                {
                    // An empty list is returned instead of null, so the container overload can
                    // test Count without a null check.
                    return new List<CheckSignResult>();
                }
                // The stream is rewound so the strategy reads from the start even if the content
                // was read earlier.
                document.Content.SeekToBeginIfCan();

                var res = await checkStrategy.Check(transaction, document);
                foreach (var cresult in res)
                {
                    foreach (var s in cresult.VerifyResult.Signers)
                    {
                        // The certificates stay referenced by the returned results, so they are
                        // not disposed here. The dispose manager takes them over for release
                        // later.
                        _disposeManager.Disposables.Add(s.SignerCert);
                    }
                }
                return res;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "При проверке подписей документа произошла ошибка!");
                throw;
            }

        }

        /// <summary>
        /// Returns null in three cases: the transaction has no strategy map, the document type is
        /// absent from it, or its entry has SignType.None. Otherwise the factory builds the
        /// strategy from the chooser.
        /// </summary>
        private ICheckSign GetCheckSignStrategy(TransactionType transaction, DocumentType docType)
        {
            if (transaction.CheckSignDocumentsStrategy is null)
            {
                return null;
            }

            // A missing document type is replaced by a SignType.None chooser, so it falls through
            // to the same null branch as an explicitly disabled type.
            var typed = transaction.CheckSignDocumentsStrategy.ContainsKey(docType)
                ? transaction.CheckSignDocumentsStrategy[docType]
                : new Chooser<SignType, ICheckSign>(SignType.None);

            if (typed.Type == SignType.None)
            {
                return null;
            }

            return _checkSignFactory.Create(typed);
        }
    }
}
