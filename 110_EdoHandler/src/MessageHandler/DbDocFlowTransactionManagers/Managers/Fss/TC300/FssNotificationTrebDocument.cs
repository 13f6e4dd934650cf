/*
 * Post-processes FSS notification containers of flow 300. It records reading confirmations against
 * the flow's waiting response. It stores per-requirement document counts taken from the result
 * adapter. It marks requirement flows answered once enough documents are accepted.
 * PostProcessByDocFlow first drops containers whose flow type or main document type is outside the
 * flow 300 list, then adds requirement document info, then handles the reading confirmation.
 * GetDocFlowState compares required counts, stored in rows of the kind AddTrebInfoToDbIfNeed
 * writes, with accepted counts for the same message id, using the worked container and MkResult
 * kept by the base class.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.FssMessageProcessor;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.SupportServices;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionInfo;
using EdoHandler.MessageHandler.Models.DocumentPraparer;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.DbTransAdapterInfo;
using EdoHandler.Regulations.Models.DirectionsInfo;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.Entities.MainDb.FssRequirements;
using Db.Interfaces.Entities.MainDb.Response;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Fss;
using Microsoft.Extensions.Logging;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Extensions.Regulations;
using Notification = ZalneTro.Departments.FSS.DocFlow.Notification;

namespace EdoHandler.MessageHandler.DbDocFlowTransactionManagers.Managers.Fss.TC300
{
    /// <summary>
    /// Flow 300 manager built on FssDbDocFlowTransactionManager, adding a message processor, a work
    /// calendar and two requirement-statistics repositories to the base dependencies.
    /// </summary>
    internal class FssNotificationTrebDocument : FssDbDocFlowTransactionManager
    {
        private readonly IFssMessageProcessor _messageProcessor;
        private readonly IWorkCalendar _workCalendar;
        /// <summary>
        /// Holds one row per requested document type and count, keyed by flow, requirement response
        /// id and message id; written in AddTrebInfoToDbIfNeed and read back in GetDocFlowState.
        /// </summary>
        private readonly IFssReqInfoRepo _reqInfoRepo;

        /// <summary>
        /// Read only in GetDocFlowState, where rows with ResultStatus 1 for the current message id
        /// supply the accepted document counts.
        /// </summary>
        private readonly IFssReqAnswerResultInfoRepo _fssReqAnswerResultInfoRepo;

        // документы потока 300 (Письмо)
        private readonly DocumentType[] _tc300DocumentsNotification =
        {
            Notification.DocumentType.ActDeskAudit,
            Notification.DocumentType.DecisionBringingResponsibilityDeskAudit,
            Notification.DocumentType.RefusalBringingResponsibilityDeskAudit,
            Notification.DocumentType.RequirementDocumentsDeskAudit,
            Notification.DocumentType.DecisionReimbursementDeskAudit,
            Notification.DocumentType.ActOnSiteInspection,
            Notification.DocumentType.DecisionBringingResponsibilityOnSiteInspection,
            Notification.DocumentType.RefusalBringingResponsibilityOnSiteInspection,
            Notification.DocumentType.RequirementDocumentsOnSiteInspection,
            Notification.DocumentType.DecisionReimbursementOnSiteInspection,
            Notification.DocumentType.ClaimPaymentArrears,
            Notification.DocumentType.DecisionPunishment,
            Notification.DocumentType.ClaimReimbursement
        };

        /// <summary>
        /// The first ten dependencies go unchanged to the base class; the last four are kept in the
        /// fields above.
        /// </summary>
        public FssNotificationTrebDocument(
            IContainer workedContainer,
            IMkResultAdapter mkResult,
            DirectionInfo directionInfo,
            IDbTransInfoGeneratorFactory dbTransInfoGeneratorFactory,
            IDbTransactionAdapterFactory dbTransactionAdapterFactory,
            IDbDocFlowsAdapterFactory dbDocFlowsAdapterFactory,
            IDbDocFlowAdapterDataGenerator dbDocFlowAdapterDataGenerator,
            ILogger<FssDbDocFlowTransactionManager> logger,
            IDocFlowsRepo<FssDocFlow> fssDocFlowsRepo,
            IDocFlowResponseRepo<FssResponse> docFlowResponseRepo,
            IFssMessageProcessor messageProcessor,
            IWorkCalendar workCalendar,
            IFssReqInfoRepo fssReqInfoRepo,
            IFssReqAnswerResultInfoRepo fssReqAnswerResultInfoRepo) : base(
            workedContainer,
            mkResult,
            directionInfo,
            dbTransInfoGeneratorFactory,
            dbTransactionAdapterFactory,
            dbDocFlowsAdapterFactory,
            dbDocFlowAdapterDataGenerator,
            logger,
            fssDocFlowsRepo,
            docFlowResponseRepo
        )
        {
            _messageProcessor = messageProcessor;
            _workCalendar = workCalendar;
            _reqInfoRepo = fssReqInfoRepo;
            _fssReqAnswerResultInfoRepo = fssReqAnswerResultInfoRepo;
        }

        /// <summary>
        /// Base transaction processing runs first, then the progress update, then the visible state
        /// description; both updates key on the transaction's main document type.
        /// </summary>
        public override async Task PostProcessContainerAsync(TransInfo transInfo, long transactionId, string boxName)
        {
            await PostProcessTransactionAsync(transInfo, transactionId);

            //информация о прогрессе
            await UpdateProgressAsync(transInfo.TransCommonInfo.TransactionInfo.MainDocumentInfo.DocumentType, transactionId);

            //информация о статусе документооборота
            await DbDocFlowAdapter.UpdateVisibleStateDescriptionAsync(
                WorkContainer,
                MkResult,
                transInfo.TransCommonInfo.TransactionInfo.MainDocumentInfo.DocumentType,
                boxName);
        }

        /// <summary>
        /// The guard uses All with "not equal", so it fires when no listed type's code matches the
        /// flow's main document type, or when the container is not a Notification flow at all.
        /// </summary>
        protected override async Task PostProcessByDocFlow(FssDocFlow fssDocFlow, TransInfo transInfo, long transactionId)
        {
            using var scope = Logger.BeginScope(new[] {new KeyValuePair<string, string>("method", nameof(PostProcessByDocFlow))});

            //служебное письмо с типом документа из потока 300
            if (WorkContainer.Package.DocFlowType != ZalneTro.Departments.FSS.DocFlow.DocFlowType.Notification 
                || _tc300DocumentsNotification.All(
                    x => x.GetCode() != fssDocFlow.MainDocumentType))
            {
                // The mismatch is only logged and the method returns; no exception is raised, so
                // nothing below runs for such a container.
                Logger.LogError($"Непонятным образом контейнер {WorkContainer.Package.DocFlowId} с " +
                    $"{WorkContainer.Package.DocFlowType.Name} попал сюда. Выходим!");
                return;
            }

            // Order matters: this step looks for a response that is already Answered, and the
            // reading confirmation below can turn a waiting response into Answered, so a response
            // answered by this same container is not picked up here.
            await AddTc300DocumentsResponseAsync(fssDocFlow);

            // Обработка движения по потоку 300 (Письмо 75)
            await UpdateTc300ReadingConfirmationAsync(fssDocFlow, transInfo);
        }

        private async Task UpdateTc300ReadingConfirmationAsync(FssDocFlow fssDocFlow, TransInfo transInfo)
        {
            using var scope = Logger.BeginScope(nameof(UpdateTc300ReadingConfirmationAsync));
            // Only reading-confirmation transactions change the response; any other transaction
            // type leaves it as is.
            if (WorkContainer.Package.TransactionType != Notification.TransactionType.ReadingConfirmation)
            {
                return;
            }
            // Takes the first waiting response of the flow; if there are several, which one is
            // returned depends on the repository.
            var responsedResponse = await DocFlowResponseRepo
                .GetFirstWhereAsync(r => r.IdDocFlow == fssDocFlow.Id && r.State == DocFlowResponseState.Wait);
            if (responsedResponse == null)
            {
                Logger.LogWarning("Не найден ожидающий ответ потока, выходим");
                return;
            }

            // For the two requirement types the reading confirmation starts the answer period
            // instead of closing the response, so the state stays Wait.
            if (fssDocFlow.MainDocumentType == Notification.DocumentType.RequirementDocumentsDeskAudit.GetCode()
                || fssDocFlow.MainDocumentType == Notification.DocumentType.RequirementDocumentsOnSiteInspection.GetCode())
            {
                // If the expiry is unset or later than the transaction date, the new expiry is the
                // transaction date plus 10 working days; if it is on or before that date, it is
                // the old expiry plus 10 working days. E.g. transaction on day D with expiry D+3
                // gives D plus 10 working days.
                responsedResponse.ExpireDate = responsedResponse.ExpireDate is null || responsedResponse.ExpireDate >
                    transInfo.DbTransInfo.Date
                        ? _workCalendar.AddWorkingDays(transInfo.DbTransInfo.Date, 10)
                        : _workCalendar.AddWorkingDays(
                            responsedResponse.ExpireDate ?? transInfo.DbTransInfo.Date
                            , 10);
    
                await DocFlowResponseRepo.UpdateAsync(responsedResponse);
                Logger.LogInformation($"Это требование, проставили срок ответа на требование!");
            }
            else
            {
                // For non-requirement notifications the reading confirmation itself counts as the
                // answer, dated with the transaction date.
                responsedResponse.State = DocFlowResponseState.Answered;
                responsedResponse.ResponseDate = transInfo.DbTransInfo.Date;
                await DocFlowResponseRepo.UpdateAsync(responsedResponse);
                Logger.LogInformation($"Это не требование, проставили информацию о том, что ответ предоставлен!");
            }

           
        }

        /// <summary>
        /// Добавление инфо документов ответа на требование потока 300
        /// </summary>
        /// <param name="fssDocFlow">Поток</param>
        private async Task AddTc300DocumentsResponseAsync(FssDocFlow fssDocFlow)
        {
            using var scope = Logger.BeginScope("AddTc300DocumentsResponseAsync");

            // предполагаем, что будет только одно сообщение с нужным типом
            var documentType = _tc300DocumentsNotification.FirstOrDefault(x 
                => x.GetCode() == fssDocFlow.MainDocumentType);

            // The message is unpacked from the container document of the type found above. The
            // only caller runs after the type check in PostProcessByDocFlow, so that type is always
            // one of the flow 300 types.
            var message = await _messageProcessor.UnpackFromMessage(
                WorkContainer.Documents.First(x => x.DocumentType == documentType));

            // Null when MkResult or its main document dictionary is null; this id is the duplicate
            // key for requirement rows and is stored on each of them.
            var idMessage = MkResult?.MainDocumentDictionary?.FirstOrDefaultTx(MkFlagsConst.IdMessage);

            // пытаемся определить ответ, которому принадлежит ответ
            var response = await DocFlowResponseRepo
                .GetFirstWhereAsync(x => x.IdDocFlow == fssDocFlow.Id
                    && x.State == DocFlowResponseState.Answered
                    && x.ResponseDate <= message.MessageDate);

            // A requirement row needs a response that was already answered no later than the
            // unpacked message date; without one nothing is written.
            if (response == null)
            {
                Logger.LogWarning("Не были найдены ответы потока, к которому прикреплен ответ");
                return;
            }

            // The unpacked message's uuid becomes ReqUuid on every row written for this container.
            var uuid = message.Uuid;

            // инфо документов треб-я 300-го т.ф. (timestamp срочного ответа)
            await AddTrebInfoToDbIfNeed(fssDocFlow, response, uuid, idMessage);
        }

        // запись полученных документов для ответов на требования в разрезе каждого требования с фиксацией кол-ва принятых докуметов
        // каждым сценарием
        private async Task AddTrebInfoToDbIfNeed(FssDocFlow fssDocFlow, FssResponse response, string uuid, string idMessage)
        {
            // проверяем, что кол-во документов в требовании не пришло раньше
            if (await _reqInfoRepo.CountWhere(q => q.DocFlowId == fssDocFlow.DocFlowId 
                    && q.IdRequirement == response.Id && q.IdMessage == idMessage) != 0)
            {
                // Rows for this flow, response and message id already exist, so a repeated
                // container adds no duplicates.
                Logger.LogWarning($"Не требуется добавление информации о требовании: {idMessage}, выходим");
                return;
            }
          

            // кол-во документов к запросу
            var fsTrebInfo = MkResult?.MainDictionary.FirstOrDefaultTx(
                MkFlagsConst.FcFssTrebInfo);

            // The counts come from MkResult's main dictionary; if MkResult is null or the entry is
            // missing or empty, no rows are written.
            if (string.IsNullOrEmpty(fsTrebInfo)) return;

            // Each list entry becomes one row; e.g. entries with type "3" count "2" and type "5"
            // count "1" give two rows, DocumentsType 3 and 5, DocumentsCount 2 and 1, all sharing
            // IdRequirement, ReqUuid and IdMessage.
            var reqInfo = JsonConvert.DeserializeObject<List<MK.Interface.Models.Impl.FssTrebInfo>>(fsTrebInfo);
            
            // формируем строки по-устройству таблицы статистики
            foreach (var reqI in reqInfo)
            {
                // int.Parse throws on non-numeric type or count strings, ending the loop with
                // earlier rows of the list already inserted; each row gets its own new GUID in
                // UuidRecord.
                await _reqInfoRepo.InsertAsync(new Db.Interfaces.Entities.MainDb.FssRequirements.FssRequirementsInfo()
                {
                    DocFlowId = fssDocFlow.DocFlowId,
                    BoxName = fssDocFlow.BoxName,
                    IdRequirement = response.Id,
                    DocumentsType = int.Parse(reqI.FssTrebTypeDoc),
                    DocumentsCount = int.Parse(reqI.FssTrebCountDocs),
                    ReqUuid = uuid,
                    IdMessage = idMessage,
                    UuidRecord = System.Guid.NewGuid().ToString()
                });
            }
        }

        /// <summary>
        /// Получения состояния и комментария ДО
        /// </summary>
        /// <param name="mainDocumentType">Тип основного документа</param>
        /// <param name="transactionId">Идентификатор тр-ции</param>
        /// <returns>Значение + комментарий</returns>
        protected override async Task<DocFlowStateEx> GetDocFlowState(DocumentType mainDocumentType, long transactionId)
        {
            // The base state task is started here and awaited only at the end, so its result is
            // returned unchanged while the requirement check below runs.
            var res = base.GetDocFlowState(mainDocumentType, transactionId);

            // орпо инф
            var idMessage = MkResult?.MainDocumentDictionary?.FirstOrDefaultTx(
                MkFlagsConst.IdMessage);

            // ид сообщения,к которому было отправлено требование
            var allReceivedByRequirement = await _fssReqAnswerResultInfoRepo.FindAllByWhereAsync(q 
                => q.IdMessage == idMessage && q.ResultStatus == 1);
            

            // РОПО получен
            // найдем все требования к ответу
            var requirements = await _reqInfoRepo.FindAllByWhereAsync(q => q.IdMessage == idMessage);

            // Both required rows and accepted rows must exist for the message id; otherwise only
            // the base state is returned and no flow or response changes.
            if (requirements.Any() && allReceivedByRequirement.Any())
            {
                // всего кол-во требуемое
                var summReq = requirements.Select(q => q.DocumentsCount).Sum();
                
                // всего кол-во принимаемое по требованиям
                var summOk = allReceivedByRequirement.Select(q => q.DocumentsCount).Sum();

                // Flow lookup and response id use only the first requirement row; for one message
                // id, AddTrebInfoToDbIfNeed gives all rows the same DocFlowId, BoxName and
                // IdRequirement.
                var req = requirements.First();

                // поток по требованиям
                var requirementDocFlow = await FssDocFlowsRepo.GetFirstWhereAsync(
                    x => x.BoxName == req.BoxName && x.DocFlowId == req.DocFlowId && x.DocFlowType == 7);

                // совпало все требуемое с полученым
                if (requirementDocFlow != null && summReq <= summOk)
                {
                    // Reached when the required sum does not exceed the accepted sum: required
                    // 2+1=3 against accepted 2+2=4 passes, while accepted 2 alone does not and
                    // leaves the flow untouched.
                    requirementDocFlow.DocFlowStateDescription = "Ответ принят";
                    requirementDocFlow.DocFlowVisibleState = global::Common.Interfaces.Enums.DocFlowVisibleState.InProgress;
                    
                    await FssDocFlowsRepo.UpdateAsync(requirementDocFlow);

                    // найдем ответ и переведем его в состояние Answered
                    var responsedResponse = await DocFlowResponseRepo
                        .FindAllByWhereAsync(r => r.Id == req.IdRequirement);
                    
                    // Every response with the requirement's id is switched to Answered and saved
                    // one by one.
                    if (responsedResponse.Any())
                    {
                        foreach (var response in responsedResponse)
                        {
                            response.State = DocFlowResponseState.Answered;
                            await DocFlowResponseRepo.UpdateAsync(response);
                        }
                    }
                }
            }
            
            // The returned state is the base result; the flow and response updates above do not
            // feed into it.
            return await res;
        }
    }
}
