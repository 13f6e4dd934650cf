/*
 * Records an organisation's answers to an FSS requirement and the FSS's acceptance results for
 * those answers, and derives the doc flow state from them. For subscription packages whose doc
 * flow main document is an answer to a desk audit or on-site inspection request, the
 * PostProcessByDocFlow override stores one answer row per JSON model that the MK result returns.
 * If the transaction's main document is an acceptance notification, it also stores result rows
 * tied to the current transaction. GetDocFlowState compares summed document counts across answer
 * and result rows that share IdMessage and DocFlowId. When every requested document is accepted,
 * it can also mark the related requirement doc flow and its responses as answered.
 */
using Db.Interfaces.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Extensions.Regulations;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.Entities.MainDb.FssRequirements;
using Db.Interfaces.Entities.MainDb.Response;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Fss;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.FssMessageProcessor;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionInfo;
using EdoHandler.MessageHandler.Models.DocumentPraparer;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.DbTransAdapterInfo;
using EdoHandler.Regulations.Models.DirectionsInfo;
using Microsoft.Extensions.Logging;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using Newtonsoft.Json;
using SubscriptionDocumentType = ZalneTro.Departments.FSS.DocFlow.Subscription.DocumentType;
using FssDocFlowType = ZalneTro.Departments.FSS.DocFlow.DocFlowType;

namespace EdoHandler.MessageHandler.DbDocFlowTransactionManagers.Managers.Fss.TC300
{
    /// <summary>
    /// Менеджер контейнер ТС300/301/302/303/304/305/312/313/314
    /// </summary>
    internal class FssSubscriptionAnswerTrebDocument : FssDbDocFlowTransactionManager
    {
        /// <summary>
        /// Answer rows, one per document group. AddTrebAnswerInfoToDbIfNeed writes them, and
        /// GetDocFlowStateForAnswer sums their DocumentsCount as the total the requirement expects.
        /// </summary>
        private readonly IFssReqAnswerInfoRepo _fssReqAnswerInfoRepo;

        /// <summary>
        /// Result rows, written or rebound to a transaction by AddTrebAnswerResultInfoToDbIfNeed.
        /// GetDocFlowStateForAnswer reads them split by ResultStatus 1 and 2.
        /// </summary>
        private readonly IFssReqAnswerResultInfoRepo _fssReqAnswerResultInfoRepo;

        /// <summary>
        /// Unpacks the container's first document; the unpacked message's Uuid is the key that
        /// identifies a set of result rows.
        /// </summary>
        private readonly IFssMessageProcessor _fssMessageProcessor;

        /// <summary>
        /// Requirement rows, read by IdMessage only; their DocumentsCount sum is compared with all
        /// accepted results for that message.
        /// </summary>
        private readonly IFssReqInfoRepo _fssReqInfoRepo;

        /// <summary>
        /// ТС300 документооборот подписки.
        /// </summary>
        private readonly DocumentType[] _tc300DocumentsSubscription =
        {
            SubscriptionDocumentType.ResponseToRequestOnSiteInspection,
            SubscriptionDocumentType.ResponseToRequestDeskAudit
        };
        /// <summary>
        /// Документы для ответов на требования.
        /// </summary>
        private readonly DocumentType[] _tc300ResultDocs =
        {
            SubscriptionDocumentType.NotificationAcceptanceDeskAudit,
            SubscriptionDocumentType.NotificationAcceptanceOnSiteInspection
        };

        /// <summary>
        /// Hands the shared dependencies to the base manager and keeps the four FSS-specific ones
        /// for the answer and result bookkeeping.
        /// </summary>
        public FssSubscriptionAnswerTrebDocument(IContainer workedContainer,
                                                 IMkResultAdapter mkResult,
                                                 DirectionInfo directionInfo,
                                                 IDbTransInfoGeneratorFactory dbTransInfoGeneratorFactory,
                                                 IDbTransactionAdapterFactory dbTransactionAdapterFactory,
                                                 IDbDocFlowsAdapterFactory dbDocFlowsAdapterFactory,
                                                 IDbDocFlowAdapterDataGenerator dbDocFlowAdapterDataGenerator,
                                                 ILogger<FssDbDocFlowTransactionManager> logger,
                                                 IDocFlowsRepo<FssDocFlow> fssDocFlowsRepo,
                                                 IDocFlowResponseRepo<FssResponse> docFlowResponseRepo,
                                                 IFssReqAnswerInfoRepo fssReqAnswerInfoRepo,
                                                 IFssReqAnswerResultInfoRepo fssReqAnswerResultInfoRepo,
                                                 IFssMessageProcessor fssMessageProcessor,
                                                 IFssReqInfoRepo reqInfoRepo) : base(workedContainer, mkResult, directionInfo, dbTransInfoGeneratorFactory,
                                                                                                                            dbTransactionAdapterFactory, dbDocFlowsAdapterFactory, dbDocFlowAdapterDataGenerator, logger, fssDocFlowsRepo, docFlowResponseRepo)
        {
            _fssReqAnswerInfoRepo = fssReqAnswerInfoRepo;
            _fssReqAnswerResultInfoRepo = fssReqAnswerResultInfoRepo;
            _fssMessageProcessor = fssMessageProcessor;
            _fssReqInfoRepo = reqInfoRepo;
        }

        /// <summary>
        /// Transaction post-processing runs first, so the rows it writes exist before the progress
        /// and visible-state updates for the transaction's main document type run.
        /// </summary>
        public override async Task PostProcessContainerAsync(TransInfo transInfo, long transactionId, string boxName)
        {
            // Добавляем информацию в транзакцию.
            await PostProcessTransactionAsync(transInfo, transactionId);
            // Progress is keyed by the transaction's main document type, the same value later
            // passed to the visible-state update.
            await UpdateProgressAsync(transInfo.TransCommonInfo.TransactionInfo.MainDocumentInfo.DocumentType, transactionId);

            // Обновляем описание видимого состояния.
            await DbDocFlowAdapter.UpdateVisibleStateDescriptionAsync(WorkContainer, MkResult, transInfo.TransCommonInfo.TransactionInfo.MainDocumentInfo.DocumentType, boxName);
        }

        // Добавляет дополнительные записи в документооборот.
        protected override async Task PostProcessByDocFlow(FssDocFlow fssDocFlow, TransInfo transInfo, long transactionId)
        {
            // All(code != main type) is true when the doc flow's main document matches neither
            // answer type. In that case the container is not a subscription answer and nothing
            // extra is stored.
            if (WorkContainer.Package.DocFlowType != FssDocFlowType.Subscription ||
                _tc300DocumentsSubscription.All(x => x.GetCode() != fssDocFlow.MainDocumentType)) return;

            // Обработка ответа в общем документообороте РВВ
            await ProcessAnswerAsync(fssDocFlow, transInfo);

            // Добавляем ИО Результат для ответов на требования.
            await AddTrebAnswerResultInfoToDbIfNeed(fssDocFlow, transInfo, transactionId);
        }

        /// <summary>
        /// Обработка контейнеров ФСС с типами СВЕДЕНИЯ, РЕЗУЛЬТАТ.
        /// </summary>
        /// <param name="fssDocFlow">Сущность документооборота.</param>
        /// <returns></returns>
        protected async Task ProcessAnswerAsync(FssDocFlow fssDocFlow, TransInfo transInfo)
        {
            // The main document's ResponseOn value is stored on every answer row.
            await AddTrebAnswerInfoToDbIfNeed(fssDocFlow, MkResult.MainDocumentDictionary.FirstOrDefaultTx(MkFlagsConst.ResponseOn), MkResult.MainDocumentDictionary.FirstOrDefaultTx(MkFlagsConst.IdMessage));
        }

        /// <summary>
        /// Chooses how the doc flow state is computed from the main document type of the incoming
        /// container.
        /// </summary>
        protected override async Task<DocFlowStateEx> GetDocFlowState(DocumentType mainDocumentType, long transactionId)
        {
            // The logging scope lasts until the method returns, so log entries from the
            // answer-state calculation carry it as well.
            using var scope = Logger.BeginScope("GetDocFlowState");
            // A processing-errors document returns Error right away, without any repository reads.
            if (mainDocumentType == SubscriptionDocumentType.ProcessingMessageErrors)
            {
                return new DocFlowStateEx(global::Common.Interfaces.Enums.DocFlowState.Error);
            }

            // The two acceptance notification types take their state from the answer and result
            // counts; every other type uses the base rules.
            return _tc300ResultDocs.Contains(mainDocumentType)
                ? await GetDocFlowStateForAnswer(transactionId)
                : await base.GetDocFlowState(mainDocumentType, transactionId);
        }

        /// <summary>
        /// Stores the answer models from the MK result unless rows already exist for this box, doc
        /// flow and message. Reprocessing the same message therefore adds no duplicates.
        /// </summary>
        private async Task AddTrebAnswerInfoToDbIfNeed(FssDocFlow fssDocFlow, string responseOn, string idMessage)
        {
            // Проверяем есть ли запись в БД.
            var boxes = await _fssReqAnswerInfoRepo.CountWhere(q => q.BoxName == fssDocFlow.BoxName && q.DocFlowId == fssDocFlow.DocFlowId && q.IdMessage == idMessage);
            // Any existing row ends the method, even if the earlier run stored fewer models than
            // the current JSON holds.
            if (boxes > 0)
            {
                Logger.LogInformation($"AddTrebAnswerInfoToDbIfNeed: В БД уже существуют сведения об ответе docFlowId {fssDocFlow.DocFlowId} idMessage {idMessage}");
                return;
            }

            // Ищем в ответе модельки.
            var fssTrebInfoJson = MkResult.MainDictionary.FirstOrDefaultTx(MkFlagsConst.FcFssAnswerInfo);

            // A missing or empty JSON value is logged as an error and nothing is written.
            if (string.IsNullOrEmpty(fssTrebInfoJson))
            {
                Logger.LogError($"AddTrebAnswerInfoToDbIfNeed: МК вернул пустой результат по ключу {MkFlagsConst.FcFssAnswerInfo}");
                return;
            }

            // Each element of the JSON array becomes one answer row; a JSON null literal yields
            // null and skips the loop.
            var modelList = JsonConvert.DeserializeObject<List<MK.Interface.Models.Impl.FssAnswerInfo>>(fssTrebInfoJson);

            if (modelList != null)
            {
                foreach (var model in modelList)
                {
                    // The counts arrive as strings. A null or non-numeric value makes int.Parse
                    // throw, which stops the loop at that model. Each row gets a fresh UuidRecord.
                    await _fssReqAnswerInfoRepo.InsertAsync(new FssReqAnswerInfo()
                    {
                        DocFlowId = fssDocFlow.DocFlowId,
                        IdDocFlow = fssDocFlow.Id,
                        BoxName = fssDocFlow.BoxName,
                        IdDocumentsGroup = int.Parse(model.FssResultIdDocs),
                        DocumentsType = int.Parse(model.FssAnswerTypeDoc),
                        DocumentsCount = int.Parse(model.FssAnswerCountDocs),
                        ResponseOn = responseOn,
                        IdMessage = idMessage,
                        UuidRecord = Guid.NewGuid().ToString()
                    });
                }
            }
        }

        /// <summary>
        /// Stores result rows for an acceptance notification, or moves already stored rows for the
        /// same result to the current transaction.
        /// </summary>
        private async Task AddTrebAnswerResultInfoToDbIfNeed(FssDocFlow fssDocFlow, TransInfo transInfo, long transactionId)
        {
            // Only the two acceptance notification types carry result models; any other
            // transaction main type returns here with a warning.
            if (!_tc300ResultDocs.Contains(transInfo.TransCommonInfo.TransactionInfo.MainDocumentInfo.DocumentType))
            {
                Logger.LogWarning("AddTrebAnswerResultInfoToDbIfNeed: Обрабатывается не контейнер с ТС315/315, выходим");
                return;
            }

            // First() throws if the container holds no documents.
            var document = WorkContainer.Documents.First();

            // The unpacked message's Uuid marks which rows belong to this result, together with
            // the box and the doc flow entity Id.
            var fssMessage = await _fssMessageProcessor.UnpackFromMessage(document);

            var answerResults = await _fssReqAnswerResultInfoRepo.FindAllByWhereAsync(q => q.BoxName == fssDocFlow.BoxName
                                                                                        && q.IdDocFlow == fssDocFlow.Id 
                                                                                        && q.ResultUuid == fssMessage.Uuid);

            // When rows for this Uuid already exist, they are only given the current transaction
            // id and saved. GetDocFlowStateForAnswer then sees them as this transaction's results
            // when it sets TransactionState.
            if (answerResults != null && answerResults.Any())
            {
                // заполняем IdTransaction выше установленными
                foreach (var box in answerResults)
                {
                    box.IdTransaction = transactionId;
                }
                // обновляем и покидаем метод, ранее определенные записи не трогать
                await _fssReqAnswerResultInfoRepo.UpdateRangeAsync(answerResults);
                Logger.LogWarning($"AddTrebAnswerResultInfoToDbIfNeed: Информация о результате на ответ уже записана uuid {fssMessage.Uuid}");
                return;
            }

            // Ищем в ответе модельки.
            var fssTrebInfoJson = MkResult.MainDictionary.FirstOrDefaultTx(MkFlagsConst.FcFssResultInfo);

            // Missing result JSON is only a warning here, unlike the answer JSON above.
            if (string.IsNullOrEmpty(fssTrebInfoJson))
            {
                Logger.LogWarning($"AddTrebAnswerResultInfoToDbIfNeed: МК вернул пустой результат по ключу {MkFlagsConst.FcFssResultInfo}");
                return;
            }

            // IdMessage is taken from the main document first, because it links result rows to
            // answer rows in the state calculation.
            var idMessage = MkResult?.MainDocumentDictionary?.FirstOrDefaultTx(MkFlagsConst.IdMessage);

            // Without an IdMessage, the value from the first answer row stored for the same
            // DocFlowId is used. It stays null if there is no such row.
            if (string.IsNullOrEmpty(idMessage))
            {
                var reqAnswerInfo = await _fssReqAnswerInfoRepo.GetFirstWhereAsync(reqAnswerInfo => reqAnswerInfo.DocFlowId == fssDocFlow.DocFlowId);
                idMessage = reqAnswerInfo?.IdMessage;
            }

            // Each result model becomes one row; a null list writes nothing.
            var modelList = JsonConvert.DeserializeObject<List<MK.Interface.Models.Impl.FssAnswerResultInfo>>(fssTrebInfoJson);

            // ResponseOn is stored on each result row as ResultResponseOn.
            var responseOn = MkResult?.MainDocumentDictionary?.FirstOrDefaultTx(MkFlagsConst.ResponseOn);

            if (modelList != null)
            {
                foreach (var model in modelList)
                {
                    // ResultStatus is parsed from the model; the state calculation counts only the
                    // values 1 and 2.
                    await _fssReqAnswerResultInfoRepo.InsertAsync(new FssReqAnswerResultInfo()
                    {
                        DocFlowId = fssDocFlow.DocFlowId,
                        BoxName = fssDocFlow.BoxName,
                        IdDocFlow = fssDocFlow.Id,
                        IdTransaction = transactionId,
                        IdDocumentsGroup = int.Parse(model.FssResultIdDocs),
                        DocumentsType = int.Parse(model.FssResultTypeDoc),
                        DocumentsCount = int.Parse(model.FssResultCountDocs),
                        ResultStatus = int.Parse(model.FssResultStatus),
                        ResultUuid = fssMessage.Uuid,
                        IdMessage = idMessage,
                        ResultResponseOn = responseOn,    
                        UuidRecord = Guid.NewGuid().ToString()
                    });
                }
            }
        }

        /// <summary>
        /// Derives the doc flow state from document counts for the current IdMessage and package
        /// DocFlowId, and the transaction state from the rows bound to transactionId.
        /// </summary>
        protected async Task<DocFlowStateEx> GetDocFlowStateForAnswer(long transactionId)
        {
            // Both keys come from the container being processed, so rows from other messages of
            // the same doc flow are excluded.
            var idMessage = MkResult?.MainDocumentDictionary?.FirstOrDefaultTx(MkFlagsConst.IdMessage);
            var docFlowId = WorkContainer.Package.DocFlowId;
            // получили всё, что мы успешно выполнили(мы выполнили требование, которое положили в ведомство, как получили ответ - просто положили в ИО)
            var resultReceived = await _fssReqAnswerResultInfoRepo.FindAllByWhereAsync(q => q.IdMessage == idMessage 
                                                                                            && q.DocFlowId == docFlowId && q.ResultStatus == 1);
            // Sum over an empty result gives 0, so a side with no rows counts as nothing received.
            var resultsRecievedCount = resultReceived.Select(q => q.DocumentsCount).Sum();
            // получили всё, что мы не выполнили
            var resultFailed = await _fssReqAnswerResultInfoRepo.FindAllByWhereAsync(q => q.IdMessage == idMessage 
                                                                                          && q.DocFlowId == docFlowId && q.ResultStatus == 2);
            var resultsNotRecievedCount = resultFailed.Select(q => q.DocumentsCount).Sum();
            // в обработчике создания ответов в ИО несколько записей(количество = кол-во типов документов) со значениями по требованиям
            var answerRecords = await _fssReqAnswerInfoRepo.FindAllByWhereAsync(q => q.IdMessage == idMessage && q.DocFlowId == docFlowId);
            // The expected total is the sum over all answer rows, one per document type.
            var areSummFromRequirement = answerRecords.Select(q => q.DocumentsCount).Sum();
            DocFlowStateEx result;
            // Если положили всё, что требовалось положить
            if (areSummFromRequirement <= (resultsNotRecievedCount + resultsRecievedCount) 
                // и есть подтверждение по не подтвержденным проверкам и есть подтвердение по подтвержденным проверкам
                && resultsNotRecievedCount>0 && resultsRecievedCount>0)
            {
                result = new DocFlowStateEx(global::Common.Interfaces.Enums.DocFlowState.Variety);
            }
            // Если положили количество всех успешных документов
            else if (areSummFromRequirement <= resultsRecievedCount)
            {
                result = new DocFlowStateEx(global::Common.Interfaces.Enums.DocFlowState.Complete);
            }
            // Если положили количество всех неуспешных документов
            else if (areSummFromRequirement <= resultsNotRecievedCount)
            {
                result = new DocFlowStateEx(global::Common.Interfaces.Enums.DocFlowState.Error);
            }
            // Не определён
            else
            {
                result = new DocFlowStateEx(global::Common.Interfaces.Enums.DocFlowState.NotDefined);
            }

            // Only rows bound to this transaction decide TransactionState. An accepted row takes
            // precedence over a failed one, and with neither the value stays as constructed.
            var receivedResultIT = resultReceived.Where(q => q.IdTransaction == transactionId);
            var receivedResultT = resultFailed.Where(q => q.IdTransaction == transactionId);
            // Состояние документооборота в транзакции
            if (receivedResultIT.Any())
            {
                result.TransactionState = global::Common.Interfaces.Enums.DocFlowState.Complete;
            }
            else if (receivedResultT.Any())
            {
                result.TransactionState = global::Common.Interfaces.Enums.DocFlowState.Error;
            }

            // The requirement doc flow is touched only when a definite state was reached.
            if (result.DocFlowState.HasValue)
            {
                if (result.DocFlowState != global::Common.Interfaces.Enums.DocFlowState.NotDefined)
                {
                    // Только если сведения по требованию закончили(успешно или как)
                    var allReceivedByRequirement =
                        await _fssReqAnswerResultInfoRepo.FindAllByWhereAsync(q => q.IdMessage == idMessage && q.ResultStatus == 1);
                    var requirementInformation = await _fssReqInfoRepo.FindAllByWhereAsync(q => q.IdMessage == idMessage);
                    if (requirementInformation.Any() && allReceivedByRequirement.Any())
                    {
                        // For example, 5 requested documents and 5 accepted give summReq <=
                        // summOk, so the requirement is treated as fully answered.
                        var summReq = requirementInformation.Select(q => q.DocumentsCount).Sum();
                        var summOk = allReceivedByRequirement.Select(q => q.DocumentsCount).Sum();
                        var req = requirementInformation.First();
                        // The requirement doc flow is located through the first requirement row's
                        // box and DocFlowId, restricted to DocFlowType 7.
                        var docFlow = await FssDocFlowsRepo
                            .GetFirstWhereAsync(q => q.BoxName == req.BoxName
                                                            && q.DocFlowId == req.DocFlowId
                                                            && q.DocFlowType == 7);
                        // The description and visible state change only when that doc flow exists
                        // and the accepted count covers the requested count.
                        if (docFlow!=null && summReq<=summOk)
                        {
                            docFlow.DocFlowStateDescription = "Ответ принят";
                            docFlow.DocFlowVisibleState = global::Common.Interfaces.Enums.DocFlowVisibleState.Information;
                            await FssDocFlowsRepo.UpdateAsync(docFlow);
                            // Every response whose Id equals the requirement's IdRequirement is
                            // set to Responded and saved one at a time.
                            var allResponses = await DocFlowResponseRepo.FindAllByWhereAsync(q => q.Id == req.IdRequirement);
                            if (allResponses.Any())
                            {
                                foreach (var cur in allResponses)
                                {
                                    cur.State = DocFlowResponseState.Responded;
                                    await DocFlowResponseRepo.UpdateAsync(cur);
                                }
                            }
                        }
                    }
                }
            }
            // The result is returned whether or not the requirement doc flow was updated.
            return result;
        }
    }
}
