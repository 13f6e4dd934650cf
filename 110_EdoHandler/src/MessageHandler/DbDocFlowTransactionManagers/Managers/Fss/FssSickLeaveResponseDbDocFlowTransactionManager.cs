/*
 * After the base post-processing of an FSS sick-leave doc flow, the manager reads the Notification
 * package in the work container and keeps fss_response records in step with it. A RequestCheckData
 * document either inserts a new Created response or completes Halfway responses found by request
 * UUID and box, also filling the parent doc flow's sick-leave number and PersonSnils. A NoticeFSS
 * document inserts a Created response with a five-working-day deadline unless the doc flow already
 * has a Created or Halfway one. Deadlines count working days from the Description document's date
 * when present, otherwise from the doc flow's SendDate.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.Entities.MainDb.Response;
using Db.Interfaces.Extensions;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.PoADb.Repo;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.FssMessageProcessor;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.FssSickLeaveInfoInserter;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.SupportServices;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionInfo;
using EdoHandler.MessageHandler.Models.Fss.FssNotificationDescription;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.DbTransAdapterInfo;
using EdoHandler.Regulations.Models.DirectionsInfo;
using Microsoft.Extensions.Logging;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Xml;
using DocFlowType = ZalneTro.Departments.FSS.DocFlow.DocFlowType;
using NotificationDocumentType = ZalneTro.Departments.FSS.DocFlow.Notification.DocumentType;

namespace EdoHandler.MessageHandler.DbDocFlowTransactionManagers.Managers.Fss;

internal class FssSickLeaveResponseDbDocFlowTransactionManager : FssSickLeaveDbDocFlowTransactionManager
{
    /// <summary>
    /// Unpacks the NoticeFSS and RequestCheckData documents; only their Uuid is used here, as
    /// ReqUuid on responses.
    /// </summary>
    private readonly IFssMessageProcessor _messageProcessor;
    /// <summary>
    /// Turns a start date and a working-day count into a response ExpireDate.
    /// </summary>
    private readonly IWorkCalendar _workCalendar;
    /// <summary>
    /// Reads the Description document's XML content to get its optional date.
    /// </summary>
    private readonly IXmlWithCacheSerializer _xmlWithCacheSerializer;

    public FssSickLeaveResponseDbDocFlowTransactionManager(IContainer workedContainer,
        IMkResultAdapter mkResult,
        DirectionInfo directionInfo,
        IDbTransInfoGeneratorFactory dbTransInfoGeneratorFactory,
        IDbTransactionAdapterFactory dbTransactionAdapterFactory,
        IDbDocFlowsAdapterFactory dbDocFlowsAdapterFactory,
        IDbDocFlowAdapterDataGenerator dbDocFlowAdapterDataGenerator,
        ILogger<FssDbDocFlowTransactionManager> logger,
        INaturalPersonRepo naturalPersonRepo,
        IDocFlowsRepo<FssDocFlow> fssDocFlowsRepo,
        IDocFlowResponseRepo<FssResponse> docFlowResponseRepo,
        IFssSickLeaveInfoInserter sickLeaveInfoInserter,
        IFssMessageProcessor messageProcessor,
        IWorkCalendar workCalendar,
        IXmlWithCacheSerializer xmlWithCacheSerializer) : base(workedContainer,
        mkResult, directionInfo, dbTransInfoGeneratorFactory, dbTransactionAdapterFactory, dbDocFlowsAdapterFactory,
        dbDocFlowAdapterDataGenerator, logger, naturalPersonRepo, fssDocFlowsRepo, sickLeaveInfoInserter, docFlowResponseRepo)
    {
        _messageProcessor = messageProcessor;
        _workCalendar = workCalendar;
        _xmlWithCacheSerializer = xmlWithCacheSerializer;
    }

    /// <summary>
    /// Order matters: a response inserted or linked by AppendFssResponseRequest carries this doc
    /// flow's Id, so AddResponseAsync's count then finds it and adds no second Created response for
    /// a package holding both document types.
    /// </summary>
    protected override async Task PostProcessByDocFlow(FssDocFlow fssDocFlow, TransInfo transInfo, long transactionId)
    {
        await base.PostProcessByDocFlow(fssDocFlow, transInfo, transactionId);
        await AppendFssResponseRequest(fssDocFlow, transInfo);
        await AddResponseAsync(fssDocFlow);
    }

    private async Task AddResponseAsync(FssDocFlow fssDocFlow)
    {
        // Runs only for Notification packages whose document types include NoticeFSS; the first
        // such document is the one unpacked.
        if (WorkContainer.Package.DocFlowType == DocFlowType.Notification && DocumentTypes.Contains(NotificationDocumentType.NoticeFSS))
        {
            var fssMessageDocument = WorkContainer.Documents.FirstOrDefault(x => x.DocumentType == NotificationDocumentType.NoticeFSS);
            var message = await _messageProcessor.UnpackFromMessage(fssMessageDocument);

            // Duplicate guard: any response for this doc flow in state Created or Halfway blocks
            // the insert, so reprocessing the same doc flow adds at most one open response.
            if (await DocFlowResponseRepo.CountWhere(r => r.IdDocFlow == fssDocFlow.Id &&
                                                          (r.State == DocFlowResponseState.Created ||
                                                           r.State == DocFlowResponseState.Halfway)) == 0)
            {
                // ExpireDate is five working days after GetSendDate, counted by the work calendar.
                await DocFlowResponseRepo.InsertAsync(new FssResponse()
                {
                    State = DocFlowResponseState.Created,
                    BoxName = fssDocFlow.BoxName,
                    DocFlowId = fssDocFlow.DocFlowId,
                    DocFlowType = fssDocFlow.DocFlowType,
                    IdDocFlow = fssDocFlow.Id,
                    ExpireDate = _workCalendar.AddWorkingDaysThisYear(GetSendDate(fssDocFlow), 5),
                    ReqUuid = message.Uuid,
                    UuidRecord = Guid.NewGuid().ToString()
                });
            }
        }
    }

    private async Task AppendFssResponseRequest(FssDocFlow fssDocFlow, TransInfo transInfo)
    {
        // Runs only for Notification packages whose document types include RequestCheckData.
        if (WorkContainer.Package.DocFlowType == DocFlowType.Notification && DocumentTypes.Contains(NotificationDocumentType.RequestCheckData))
        {
            var packageDescriptionDocumentWithContent = WorkContainer.Documents.FirstOrDefault(r => r.DocumentType == NotificationDocumentType.RequestCheckData);
            var message = await _messageProcessor.UnpackFromMessage(packageDescriptionDocumentWithContent);
            // Matching is by request UUID, open state and box name, not by doc flow, so responses
            // created before this doc flow existed are found too.
            var responses = await DocFlowResponseRepo.FindAllByWhereAsync(r => r.ReqUuid == message.Uuid && (r.State == DocFlowResponseState.Created || r.State == DocFlowResponseState.Halfway) && r.BoxName == fssDocFlow.BoxName);

            // The RequestCheckData entry of the main document dictionary picks the deadline
            // length.
            var mkCase = MkResult.MainDocumentDictionary.FirstOrDefaultTx(MkFlagsConst.RequestCheckData);
            // For example, an entry of "4" gives a deadline of 2 working days; any other value,
            // including a missing one, gives 3.
            int delay = mkCase == "4" ? 2 : 3;

            //У нас нет записей в бд поэтому мы кладём их в базу
            if (responses is null || !responses.Any())
            {
                // New record with no ResponseDocFlowId; ExpireDate is delay working days after
                // GetSendDate.
                await DocFlowResponseRepo.InsertAsync(new FssResponse()
                {
                    BoxName = fssDocFlow.BoxName,
                    State = DocFlowResponseState.Created,
                    DocFlowId = fssDocFlow.DocFlowId,
                    IdDocFlow = fssDocFlow.Id,
                    DocFlowType = fssDocFlow.DocFlowType,
                    ExpireDate = _workCalendar.AddWorkingDaysThisYear(GetSendDate(fssDocFlow), delay),
                    ReqUuid = message.Uuid,
                    UuidRecord = Guid.NewGuid().ToString()
                });
            }
            else
            {
                // Only Halfway records are completed; Created records that match are logged and
                // left unchanged.
                foreach (var fssResponse in responses)
                {
                    if (fssResponse.State == DocFlowResponseState.Halfway)
                    {
                        Logger.LogInformation($"Дополняем запись fss_response с id {fssResponse.Id}");

                        // A record already linked to a doc flow keeps its link, type, id and
                        // ExpireDate; only an unlinked one is tied to this doc flow and given a
                        // fresh deadline.
                        if (!fssResponse.IdDocFlow.HasValue)
                        {
                            fssResponse.IdDocFlow = fssDocFlow.Id;
                            fssResponse.DocFlowType = fssDocFlow.DocFlowType;
                            fssResponse.DocFlowId = fssDocFlow.DocFlowId;
                            fssResponse.ExpireDate = _workCalendar.AddWorkingDaysThisYear(GetSendDate(fssDocFlow), delay);
                            await DocFlowResponseRepo.UpdateAsync(fssResponse);
                        }

                        // The parent is the doc flow named by the record's ResponseDocFlowId
                        // within the same box.
                        var parentFssDocFlow = await FssDocFlowsRepo.GetFirstWhereAsync(r => r.DocFlowId == fssResponse.ResponseDocFlowId && r.BoxName == fssResponse.BoxName);

                        // If either the sick-leave number or PersonSnils is empty, both are
                        // overwritten from the current doc flow, even when one was already set.
                        if (string.IsNullOrEmpty(parentFssDocFlow.SickLeaveNumber) || string.IsNullOrEmpty(parentFssDocFlow.PersonSnils))
                        {
                            parentFssDocFlow.SickLeaveNumber = fssDocFlow.SickLeaveNumber;
                            parentFssDocFlow.PersonSnils = fssDocFlow.PersonSnils;

                            // GroupGuid is copied only when the extension reports that both values
                            // are now filled, so an empty value from the current doc flow leaves
                            // the group unchanged.
                            if (parentFssDocFlow.IsSnilsAndSickleaveFilled())
                                parentFssDocFlow.GroupGuid = fssDocFlow.GroupGuid;

                            await FssDocFlowsRepo.UpdateAsync(parentFssDocFlow);
                        }
                    }
                    else
                    {
                        Logger.LogInformation($"Пропускаем запись fss_response с id {fssResponse.Id}");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Start date for all deadlines in this class.
    /// </summary>
    private DateTime GetSendDate(FssDocFlow fssDocFlow)
    {
        // Prefers the date inside the first Description document; its content is deserialized on
        // each call.
        if (DocumentTypes.Contains(NotificationDocumentType.Description))
        {
            var fssDescriptionXmlDocument = WorkContainer.Documents.FirstOrDefault(r => r.DocumentType == NotificationDocumentType.Description);
            var description = _xmlWithCacheSerializer.DeserializeToObject<FssNotificationDescription>(fssDescriptionXmlDocument.Content);

            // A Description without a date falls through to the doc flow's SendDate, just like a
            // package with no Description.
            if (description.Date.HasValue)
                return description.Date.Value;
        }

        return fssDocFlow.SendDate;
    }
}
