/*
 * Extends the FSS sick-leave doc-flow transaction manager for subscription doc flows. It maps the
 * result status of several subscription result document types to a doc-flow state and passes every
 * other type to the base mapping. After the base post-processing, ProcessResponseRequestCheck
 * links an incoming check-request reply to the stored response records. AddResponseAsync then
 * opens a new waiting response record when the reply to such a check comes back with an error.
 * Response records are read and written through DocFlowResponseRepo, and doc flows through
 * FssDocFlowsRepo.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.Entities.MainDb.Response;
using Db.Interfaces.Extensions;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.PoADb.Repo;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.FssSickLeaveInfoInserter;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionInfo;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.DbTransAdapterInfo;
using EdoHandler.Regulations.Models.DirectionsInfo;
using Microsoft.Extensions.Logging;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Extensions.Regulations;
using FssDocFlowType = ZalneTro.Departments.FSS.DocFlow.DocFlowType;
using SubscriptionDocumentType = ZalneTro.Departments.FSS.DocFlow.Subscription.DocumentType;
using SubscriptionTransactionType = ZalneTro.Departments.FSS.DocFlow.Subscription.TransactionType;

namespace EdoHandler.MessageHandler.DbDocFlowTransactionManagers.Managers.Fss
{
    /// <summary>
    /// Менеджер работы с транзакциями, документооборотами подписки ФСС
    /// </summary>
    internal class
        FssSubscriptionDbDocFlowTransactionManager : FssSickLeaveDbDocFlowTransactionManager
    {
        private readonly ITransactionsRepo<FssDocFlow, FssTransInfo> _transactionsRepo;

        /// <summary>
        /// Инициализирует класс
        /// </summary>
        /// <param name="workedContainer"></param>
        /// <param name="mkResult"></param>
        /// <param name="directionInfo"></param>
        /// <param name="dbTransInfoGeneratorFactory"></param>
        /// <param name="dbTransactionAdapterFactory"></param>
        /// <param name="dbDocFlowsAdapterFactory"></param>
        /// <param name="dbDocFlowAdapterDataGenerator"></param>
        /// <param name="logger"></param>
        /// <param name="naturalPersonRepo"></param>
        /// <param name="fssDocFlowsRepo"></param>
        /// <param name="sickLeaveInfoInserter"></param>
        /// <param name="docFlowResponseRepo"></param>
        /// <param name="transactionsRepo"></param>
        public FssSubscriptionDbDocFlowTransactionManager(IContainer workedContainer, IMkResultAdapter mkResult, DirectionInfo directionInfo, IDbTransInfoGeneratorFactory dbTransInfoGeneratorFactory, IDbTransactionAdapterFactory dbTransactionAdapterFactory, IDbDocFlowsAdapterFactory dbDocFlowsAdapterFactory, IDbDocFlowAdapterDataGenerator dbDocFlowAdapterDataGenerator, ILogger<FssDbDocFlowTransactionManager> logger, INaturalPersonRepo naturalPersonRepo, IDocFlowsRepo<FssDocFlow> fssDocFlowsRepo, IFssSickLeaveInfoInserter sickLeaveInfoInserter, IDocFlowResponseRepo<FssResponse> docFlowResponseRepo, ITransactionsRepo<FssDocFlow, FssTransInfo> transactionsRepo) : base(workedContainer, mkResult, directionInfo, dbTransInfoGeneratorFactory, dbTransactionAdapterFactory, dbDocFlowsAdapterFactory, dbDocFlowAdapterDataGenerator, logger, naturalPersonRepo, fssDocFlowsRepo, sickLeaveInfoInserter, docFlowResponseRepo)
        {
            _transactionsRepo = transactionsRepo;
        }

        /// <inheritdoc />
        protected override async Task PostProcessByDocFlow(FssDocFlow fssDocFlow, TransInfo transInfo, long transactionId)
        {
            // The base sick-leave processing runs first. Response linking follows, and the
            // error-driven re-opening of a wait record runs last.
            await base.PostProcessByDocFlow(fssDocFlow, transInfo, transactionId);
            await ProcessResponseRequestCheck(fssDocFlow);
            await AddResponseAsync(fssDocFlow);
        }

        /// <inheritdoc />
        protected override async Task<DocFlowStateEx> GetDocFlowState(DocumentType mainDocumentType, long transactionId)
        {
            // Document types flagged as always-error end here, before any result status is read.
            if (mainDocumentType.IsAlwaysError)
                return new DocFlowStateEx(DocFlowState.Error);
            // The status is upper-cased, so "processed" matches "PROCESSED". If MkResult is null,
            // the whole chain yields null and every branch below falls to its default arm.
            var state = MkResult?.MainDocumentDictionary.FirstOrDefaultTx(MkFlagsConst.ResultStatus).ToUpper();
            // This branch and the next two share one mapping: PROCESSED gives Success, ERROR gives
            // Error, and any other or missing status gives a DocFlowStateEx built with no state
            // argument.
            if (((DocumentType)SubscriptionDocumentType.ResultOfRegistrationInformation).Equals(mainDocumentType))
                return state switch
                {
                    "PROCESSED" => new DocFlowStateEx(DocFlowState.Success),
                    "ERROR" => new DocFlowStateEx(DocFlowState.Error),
                    _ => new DocFlowStateEx()
                };

            if (((DocumentType)SubscriptionDocumentType.ResultProcessingReplyToCheckRequest).Equals(mainDocumentType))
                return state switch
                {
                    "PROCESSED" => new DocFlowStateEx(DocFlowState.Success),
                    "ERROR" => new DocFlowStateEx(DocFlowState.Error),
                    _ => new DocFlowStateEx()
                };

            if (((DocumentType)SubscriptionDocumentType.ResultOfSalaryInformationRequest).Equals(mainDocumentType))
                return state switch
                {
                    "PROCESSED" => new DocFlowStateEx(DocFlowState.Success),
                    "ERROR" => new DocFlowStateEx(DocFlowState.Error),
                    _ => new DocFlowStateEx()
                };

            // Unlike the three branches above, an unrecognised or missing status for a life-event
            // result counts as Success.
            if (((DocumentType)SubscriptionDocumentType.ResultProcessingInfoLifeEvent).Equals(mainDocumentType))
                return state switch
                {
                    "PROCESSED" => new DocFlowStateEx(DocFlowState.Success),
                    "ERROR" => new DocFlowStateEx(DocFlowState.Error),
                    _ => new DocFlowStateEx(DocFlowState.Success),
                };

            if (((DocumentType)SubscriptionDocumentType.ProcessingResultNoticeOfTerminationOfCareLeave).Equals(mainDocumentType))
            {
                // This document type carries a numeric status. 0 gives Error, 1 gives InnerError,
                // and 2 or any other number gives Success. A null or non-numeric status also falls
                // through to Success below.
                if (int.TryParse(state, out var stateInt))
                {
                    switch (stateInt)
                    {
                        case 0:
                            return new DocFlowStateEx(DocFlowState.Error);
                        case 1:
                            return new DocFlowStateEx(DocFlowState.InnerError);
                        case 2:
                            return new DocFlowStateEx(DocFlowState.Success);
                        default:
                            return new DocFlowStateEx(DocFlowState.Success);
                    }
                }

                return new DocFlowStateEx(DocFlowState.Success);
            }

            // Any document type not matched above uses the inherited state mapping.
            return await base.GetDocFlowState(mainDocumentType, transactionId);
        }

        /// <summary>
        /// Обрабатывает ответ на запрос
        /// </summary>
        /// <param name="fssDocFlow"></param>
        /// <returns></returns>
        private async Task ProcessResponseRequestCheck(FssDocFlow fssDocFlow)
        {
            // Runs only for subscription packages whose document types include a
            // ResponseRequestCheck document.
            if (WorkContainer.Package.DocFlowType == FssDocFlowType.Subscription &&
                DocumentTypes.Contains(SubscriptionDocumentType.ResponseRequestCheck))
            {
                // The ResponseOn entry holds the uuid of the request this document answers. If it
                // is missing, an exception ends post-processing.
                var fssResponseRequestUuid = MkResult.MainDocumentDictionary.FirstOrDefaultTx(MkFlagsConst.ResponseOn);
                if (string.IsNullOrEmpty(fssResponseRequestUuid))
                    throw new Exception("Не найдено значение по ключу fc_responseOn");

                var fssResponses = await DocFlowResponseRepo.FindAllByWhereAsync(r =>
                    r.ReqUuid == fssResponseRequestUuid);

                // If no record exists for that request uuid, a standalone Received record is
                // inserted. It points at this doc flow and gets a fresh UuidRecord, so the reply
                // is kept even though its request is unknown.
                if (fssResponses == null || !fssResponses.Any())
                {
                    var fssResponse = new FssResponse
                    {
                        BoxName = fssDocFlow.BoxName,
                        State = DocFlowResponseState.Received,
                        ReqUuid = fssResponseRequestUuid,
                        ResponseDate = fssDocFlow.SendDate,
                        ResponseDocFlowId = fssDocFlow.DocFlowId,
                        IdResponseDocFlow = fssDocFlow.Id,
                        UuidRecord = Guid.NewGuid().ToString()
                    };
                    await DocFlowResponseRepo.InsertAsync(fssResponse);
                    Logger.LogInformation($"Не найдена запись в fss_response по request_uuid = {fssResponseRequestUuid}. Добавлена запись ответа без запроса");
                    return;
                }

                // Takes the first record in Wait or Received state whose box matches this doc
                // flow. Records from other boxes, or in other states, lead to the log-and-return
                // below.
                var fssResponseRequest =
                    fssResponses.FirstOrDefault(r =>
                        r.State is DocFlowResponseState.Wait or DocFlowResponseState.Received &&
                        r.BoxName == fssDocFlow.BoxName);
                if (fssResponseRequest == null)
                {
                    Logger.LogInformation($"Не найдена запись в fss_response по request_uuid = {fssResponseRequestUuid}");
                    return;
                }

                // When the request record names its own doc flow, the sick-leave and SNILS data
                // from that doc flow are copied onto this reply doc flow.
                if (fssResponseRequest.IdDocFlow.HasValue)
                {
                    var requestFssDocFlow =
                        await FssDocFlowsRepo.GetFirstWhereAsync(r => r.Id == fssResponseRequest.IdDocFlow.Value);
                    if (requestFssDocFlow != null)
                    {
                        await UpdateFssDocFlowAsync(fssDocFlow, requestFssDocFlow);
                    }
                    else
                    {
                        // The lookup uses IdDocFlow, but the message reports the request record's
                        // DocFlowId.
                        Logger.LogWarning(
                            $"Не удалось найти документооборот запроса с идентификатором {fssResponseRequest.DocFlowId}");
                    }
                }

                // An existing Wait record is completed in place. This search looks at every record
                // with the request uuid and does not filter by box. Without a Wait record, a new
                // row is inserted that copies the request fields, so each further reply gets its
                // own Received row.
                if (fssResponses.Any(r => r.State == DocFlowResponseState.Wait))
                {
                    var response = fssResponses.FirstOrDefault(r => r.State == DocFlowResponseState.Wait);
                    AddResponseData(response, fssDocFlow);
                    // The Any check just above guarantees that a Wait record was found, which is
                    // why the null-forgiving operator holds here.
                    await DocFlowResponseRepo.UpdateAsync(response!);
                }
                else
                {
                    var response = new FssResponse
                    {
                        BoxName = fssResponseRequest.BoxName,
                        DocFlowId = fssResponseRequest.DocFlowId,
                        ExpireDate = fssResponseRequest.ExpireDate,
                        DocFlowType = fssResponseRequest.DocFlowType,
                        IdDocFlow = fssResponseRequest.IdDocFlow,
                        ReqUuid = fssResponseRequest.ReqUuid,
                        UuidRecord = Guid.NewGuid().ToString()
                    };
                    AddResponseData(response, fssDocFlow);
                    await DocFlowResponseRepo.InsertAsync(response);
                }
            }
        }

        /// <summary>
        /// Обновляет документооборот запроса ответным
        /// </summary>
        /// <param name="fssDocFlow"></param>
        /// <param name="requestFssDocFlow"></param>
        private async Task UpdateFssDocFlowAsync(FssDocFlow fssDocFlow, FssDocFlow requestFssDocFlow)
        {
            // The reply's SickLeaveNumber and PersonSnils are overwritten with the request's
            // values. GroupGuid is copied only if IsSnilsAndSickleaveFilled reports true after
            // that copy. The reply doc flow is then saved.
            fssDocFlow.SickLeaveNumber = requestFssDocFlow.SickLeaveNumber;
            fssDocFlow.PersonSnils = requestFssDocFlow.PersonSnils;
            if (fssDocFlow.IsSnilsAndSickleaveFilled())
                fssDocFlow.GroupGuid = requestFssDocFlow.GroupGuid;
            await FssDocFlowsRepo.UpdateAsync(fssDocFlow);
        }

        /// <summary>
        /// Добавляет данные документооборота ответа к записи запроса
        /// </summary>
        /// <param name="fssResponse"></param>
        /// <param name="fssDocFlow"></param>
        private void AddResponseData(FssResponse fssResponse, FssDocFlow fssDocFlow)
        {
            // Points the record at the reply doc flow (both identifiers plus its send date) and
            // sets the state to Received. Callers persist the record themselves.
            fssResponse.IdResponseDocFlow = fssDocFlow.Id;
            fssResponse.ResponseDocFlowId = fssDocFlow.DocFlowId;
            fssResponse.ResponseDate = fssDocFlow.SendDate;
            fssResponse.State = DocFlowResponseState.Received;
        }

        /// <summary>
        /// Creates a new Wait record for a check request whose reply was rejected.
        /// ProcessResponseRequestCheck prefers Wait records, so a later reply to the same request
        /// fills that new row.
        /// </summary>
        private async Task AddResponseAsync(FssDocFlow fssDocFlow)
        {
            // All four conditions must hold: a result-of-request transaction, a
            // reply-to-check-request result document, a doc flow whose main document is a
            // ResponseRequestCheck, and a status exactly equal to "ERROR". Unlike GetDocFlowState,
            // this status is not upper-cased before the comparison.
            if (WorkContainer.Package.TransactionType == SubscriptionTransactionType.ResultOfRequest &&
                DocumentTypes.Contains(SubscriptionDocumentType.ResultProcessingReplyToCheckRequest) &&
                fssDocFlow.MainDocumentType == ((DocumentType)SubscriptionDocumentType.ResponseRequestCheck).GetCode() &&
                MkResult.MainDocumentDictionary.FirstOrDefaultTx(MkFlagsConst.ResultStatus) == "ERROR")
            {
                // Looks for the Received record already linked to this doc flow. If there is none,
                // nothing is added.
                var oldRespsone = await DocFlowResponseRepo.GetFirstWhereAsync(q => q.IdResponseDocFlow == fssDocFlow.Id && q.State == DocFlowResponseState.Received);
                if (oldRespsone != null)
                {
                    // The request's identity fields and expiry date are copied from the old
                    // record, and the box is taken from DirectionInfo. The old Received record is
                    // left unchanged.
                    var newResponse = new FssResponse()
                    {
                        State = DocFlowResponseState.Wait,
                        BoxName = DirectionInfo.OrgInfo.BoxName,
                        DocFlowType = oldRespsone.DocFlowType,
                        DocFlowId = oldRespsone.DocFlowId,
                        IdDocFlow = oldRespsone.IdDocFlow,
                        ExpireDate = oldRespsone.ExpireDate,
                        ReqUuid = oldRespsone.ReqUuid,
                        UuidRecord = Guid.NewGuid().ToString(),
                    };

                    await DocFlowResponseRepo.InsertAsync(newResponse);
                }
            }
        }
    }
}
