/*
 * Fills in missing document content of an incoming container using a related container stored
 * earlier in the same document flow. A fixed table maps each supported transaction type to the
 * transaction whose stored file carries the needed content. Callers check IsSupported and then
 * call Replace. Replace looks up the mapped type and finds the doc flow's email whose DocType
 * equals that type's code. It then loads the email file as a container and copies content into the
 * incoming container's single document.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.MainDb.Repo.Common;
using EdoConverter.Interfaces;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using fssReport = ZalneTro.Departments.FSS.DocFlow.Report;
using roststatLetter = ZalneTro.Departments.CYROVEL.DocFlow.LetterRespondent;
using roststatReport = ZalneTro.Departments.CYROVEL.DocFlow.Report;
using rpnLetter = ZalneTro.Departments.RPN.DocFlow.LetterRpn;
using rpnReport = ZalneTro.Departments.RPN.DocFlow.Report;
using Db.Interfaces.Entities.MainDb.Common;
using ZalneTro.Abstractions.Extensions.Regulations;
using System;
using System.Collections.Generic;

namespace EdoHandler.MessageHandler.Preparer
{
    public class TransactionDocumentsContentReplaceService : ITransactionDocumentsContentReplaceService
    {
        private readonly ILogger<TransactionDocumentsContentReplaceService> _logger;
        private readonly ZalneTro.Abstractions.Container.IContainerLoader _loader;
        private readonly IConverterDataService _dataService;

        /// <summary>
        /// Keys are incoming transaction types whose documents may arrive without content, and
        /// values are the transaction in the same doc flow whose stored file supplies it. For
        /// example, an FSS report DownloadResultNotice is filled from the stored DownloadResult.
        /// Each key has one value, so one incoming transaction is always filled from one source
        /// transaction.
        /// </summary>
        private readonly IDictionary<TransactionType, TransactionType> _replacementTransactionTypes =
            new Dictionary<TransactionType, TransactionType>
            {
                [ZalneTro.Departments.FSS.DocFlow.Report.TransactionType.DownloadNoticeNotice] =
                    ZalneTro.Departments.FSS.DocFlow.Report.TransactionType.DownloadNotice,

                [ZalneTro.Departments.FSS.DocFlow.Report.TransactionType.DownloadResultNotice] =
                    ZalneTro.Departments.FSS.DocFlow.Report.TransactionType.DownloadResult,
                [ZalneTro.Departments.FSS.DocFlow.RequestSickLeave.TransactionType.ResultOfRequestConfirmation] =
                    ZalneTro.Departments.FSS.DocFlow.RequestSickLeave.TransactionType.ResultOfRequestELN,

                [ZalneTro.Departments.FSS.DocFlow.SickLeave.TransactionType.ResultOfAcceptanceInformationConfirmation] =
                    ZalneTro.Departments.FSS.DocFlow.SickLeave.TransactionType.ResultOfAcceptanceInformation,

                [ZalneTro.Departments.FSS.DocFlow.ConfirmationOfTheMainEconomicActivity.TransactionType.ResultOfRequestConfirmation] =
                    ZalneTro.Departments.FSS.DocFlow.ConfirmationOfTheMainEconomicActivity.TransactionType.ResultOfRequestPOVED,

                [ZalneTro.Departments.CYROVEL.DocFlow.LetterRespondent.TransactionType.ConfirmationQuittance] =
                    ZalneTro.Departments.CYROVEL.DocFlow.LetterRespondent.TransactionType.Confirmation,

                [ZalneTro.Departments.CYROVEL.DocFlow.Report.TransactionType.ConfirmationQuittance] =
                    ZalneTro.Departments.CYROVEL.DocFlow.Report.TransactionType.Confirmation,

                [ZalneTro.Departments.RPN.DocFlow.LetterRpn.TransactionType.DeliveryConfirmation] =
                    ZalneTro.Departments.RPN.DocFlow.LetterRpn.TransactionType.LetterRpn,

                [ZalneTro.Departments.RPN.DocFlow.Report.TransactionType.NoticePDO] =
                    ZalneTro.Departments.RPN.DocFlow.Report.TransactionType.OperatorConfirmation,

                [ZalneTro.Departments.RPN.DocFlow.Report.TransactionType.ReceiptResultOfAcceptanceNotice] =
                    ZalneTro.Departments.RPN.DocFlow.Report.TransactionType.ResultOfAcceptance,

                [ZalneTro.Departments.RPN.DocFlow.Report.TransactionType.ReceiptResultOfProcessingNotice] =
                    ZalneTro.Departments.RPN.DocFlow.Report.TransactionType.ProcessingResult,
            };


        public TransactionDocumentsContentReplaceService(
            ILogger<TransactionDocumentsContentReplaceService> logger,
            ZalneTro.Abstractions.Container.IContainerLoader loader,
            IConverterDataService dataService,
            IEmailFilesRepo emailFilesRepo)
        {
            _logger = logger;
            _loader = loader;
            _dataService = dataService;
        }

        /// <summary>
        /// True only for types listed as keys in the replacement table; a value type counts as
        /// supported only if it is also a key.
        /// </summary>
        public bool IsSupported(TransactionType transaction)
        {
            return _replacementTransactionTypes.ContainsKey(transaction);
        }

        /// <summary>
        /// The incoming container is changed in place, but the returned value is the loaded
        /// replacement container. It is null when no mapped transaction or stored file was found,
        /// and in that case the incoming container is left untouched.
        /// </summary>
        public async Task<IContainer> Replace(IContainer container, string docFlowId)
        {
            var replaceContainer =
                await GetReplacementContainerAsync(container.Package.TransactionType, docFlowId);
            ReplaceContainerDocuments(replaceContainer, container);

            return replaceContainer;
        }

        protected virtual async Task<IContainer> GetReplacementContainerAsync(
            TransactionType trans, string docFlowId)
        {
            _logger.LogInformation(
                "Пробуем заменить транзакцию: " + trans.Name);

            // Null means the type is not in the table, so nothing is searched or loaded.
            var replacementTransaction = GetReplacementTransaction(trans);
            if (replacementTransaction == null)
            {
                return null;
            }

            // The transaction's numeric code is what stored emails record as DocType, so it serves
            // as the search key for the stored file.
            var docType = replacementTransaction.GetCode();
            _logger.LogInformation(
                "Транзакция заменена на: " + replacementTransaction.Name);

            _logger.LogInformation($"Поиск файла по параметрам: docFlowId={docFlowId}, docType={docType}");

            // A missing email or file ends the attempt with a warning and a null container rather
            // than an exception.
            var replacementEmailFile = await GetReplacementEmailFileAsync(docFlowId, docType);
            if (replacementEmailFile == null)
            {
                _logger.LogWarning("Файл не найден!");
                return null;
            }

            _logger.LogInformation("Загружаем контейнер с новым файлом");
            return await LoadContainerAsync(replacementEmailFile);
        }

        /// <summary>
        /// Guards run in order, and each leaves the incoming container as it is: no replacement
        /// container, no missing content, or more than one document on either side. A container
        /// with no documents passes the All check, so the later index 0 always refers to an
        /// existing document.
        /// </summary>
        protected virtual void ReplaceContainerDocuments(
            IContainer? replaceContainer,
            IContainer container)
        {
            if (replaceContainer == null)
            {
                return;
            }

            // Если во всех документах есть контент, то ничего не заменяем
            if (container.Documents.All(x => x.Content != null))
            {
                return;
            }

            // Не поддерживаем работу заменяя одну транзакцию на много транзакций
            if (container.Documents.Count > 1 
                 || replaceContainer.Documents.Count > 1)
            {
                return;
            }

            // For these FSS report notices, the needed content is not the replacement document's
            // body but the content of its first signature that is not PKCS#7; First throws if no
            // such signature exists.
            if (container.Package.TransactionType.GetDocFlowType() == ZalneTro.Departments.FSS.DocFlow.DocFlowType.Report)
            {
                // A DownloadResultNotice whose document is a refusal notification quittance skips
                // this branch and falls through to the plain content copy below.
                if (container.Package.TransactionType == ZalneTro.Departments.FSS.DocFlow.Report.TransactionType.DownloadResultNotice &&
                    container.Documents.First().DocumentType != ZalneTro.Departments.FSS.DocFlow.Report.DocumentType.RefusalNotificationQuittance)
                {
                    container.Documents[0].Content = replaceContainer.Documents.First().DigitalSignatures.First(q => !q.IsPkcs7Sign).Content;
                    return;
                }

                if (container.Package.TransactionType == ZalneTro.Departments.FSS.DocFlow.Report.TransactionType.DownloadNoticeNotice)
                {
                    container.Documents[0].Content = replaceContainer.Documents.First().DigitalSignatures.First(q => !q.IsPkcs7Sign).Content;
                    return;
                }
            }

            // All other cases copy the replacement document's content as is. For example, an RPN
            // LetterRpn DeliveryConfirmation receives the content of the stored LetterRpn
            // document.
            container.Documents[0].Content = replaceContainer.Documents[0].Content;
        }

        private TransactionType? GetReplacementTransaction(TransactionType transaction)
        {
            return _replacementTransactionTypes.TryGetValue(transaction, out var result)
                ? result
                : null;
        }

        /// <summary>
        /// The stored file is opened as an unpacked container in the Send direction. The memory
        /// stream is disposed only when the method returns, after the awaited load has finished.
        /// </summary>
        protected virtual async Task<IContainer?> LoadContainerAsync(EmailFile emailFile)
        {
            using var ms = new MemoryStream(emailFile.Content);
            var container = await _loader.LoadUnpackedContainer(
                emailFile.FileName,
                ms,
                ZalneTro.Abstractions.Enums.LoadContainerDirection.Send);

            _logger.LogInformation($"Открыли контейнер: {container.ContainerName}, docFlowId={container.Package.DocFlowId}, " +
                                   $"транзакция: Id={container.Package.TransactionType.GetCode()}, Name={container.Package.TransactionType.Name}");

            return container;
        }

        private async Task<EmailFile?> GetReplacementEmailFileAsync(string docFlowId, int docType)
        {
            // Emails are fetched for the whole doc flow and the first one with a matching DocType
            // wins, so if several stored emails share that type, only the first one returned is
            // used.
            var replacementEmail = (await _dataService.GetEmailAsync(docFlowId))
                .FirstOrDefault(x => x.DocType == docType);

            if (replacementEmail == null)
            {
                return null;
            }

            return await _dataService.GetEmailFileAsync(replacementEmail.Id);
        }
    }
}
