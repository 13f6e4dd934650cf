/*
 * Builds and maintains FssDocFlow records. Creation fills sick-leave fields, writes an initial
 * progress JSON with one state per transaction type, and assigns a GroupGuid that ties related
 * records together. Later updates find the record by DocFlowId, type code and box name. They
 * rewrite the stored ProgressInfo JSON or its visible state and save through the shared
 * repository. Visible-state updates apply only to the SickLeave and Requirement groups and are
 * delegated to a creator from IVisibleStateCreatorFactory. One case instead marks a whole group
 * Completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.ProgressEdo;
using Common.ProgressEdo.Interfaces;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.MainDb.Base;
using EdoHandler.Regulations.Enums.Departments.Fss;
using EdoHandler.Regulations.Handlers.DbDocFlowsAdapter.Base;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter.Departments;
using EdoHandler.Services.Interfaces;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Extensions.Regulations;
using DepartmentTypes = ZalneTro.Departments.DepartmentType;
using DocFlowState = Common.Interfaces.Enums.DocFlowState;
using DocFlowVisibleState = Common.Interfaces.Enums.DocFlowVisibleState;
using FssDocFlowType = ZalneTro.Departments.FSS.DocFlow.DocFlowType;
using NotificationDocumentType = ZalneTro.Departments.FSS.DocFlow.Notification.DocumentType;

namespace EdoHandler.Regulations.Handlers.DbDocFlowsAdapter
{
    internal class FssDbDocFlowAdapter : DbDocFlowAdapterBase<FssDocFlow>
    {
        /// <summary>
        /// These notification document types keep the full transaction list when a Notification
        /// flow gets its first transaction. Any other main document type in that case collapses
        /// progress to a single entry in GenerateProgressAsync.
        /// </summary>
        private readonly DocumentType[] _fullTransactionDocuments =
        {
            NotificationDocumentType.NoticeFSS,
            NotificationDocumentType.ActDeskAudit,
            NotificationDocumentType.DecisionBringingResponsibilityDeskAudit,
            NotificationDocumentType.RefusalBringingResponsibilityDeskAudit,
            NotificationDocumentType.RequirementDocumentsDeskAudit,
            NotificationDocumentType.DecisionReimbursementDeskAudit,
            NotificationDocumentType.ActOnSiteInspection,
            NotificationDocumentType.DecisionBringingResponsibilityOnSiteInspection,
            NotificationDocumentType.RefusalBringingResponsibilityOnSiteInspection,
            NotificationDocumentType.RequirementDocumentsOnSiteInspection,
            NotificationDocumentType.DecisionReimbursementOnSiteInspection,
            NotificationDocumentType.ClaimPaymentArrears,
            NotificationDocumentType.DecisionPunishment,
            NotificationDocumentType.ClaimReimbursement
        };

        /// <summary>
        /// Used only in UpdateVisibleStateDescriptionAsync, where it is asked for the FSS creator.
        /// </summary>
        private readonly IVisibleStateCreatorFactory _visibleStateFactory;

        public FssDbDocFlowAdapter(
            ILogger<FssDbDocFlowAdapter> logger,
            IDocFlowsRepo<FssDocFlow> docFlowsRepo,
            IProgressFactory progressFactory,
            IVisibleStateCreatorFactory visibleStateFactory)
            : base(docFlowsRepo, logger, progressFactory)
        {
            _visibleStateFactory = visibleStateFactory;
        }

        public override DepartmentType SupportDepartmentType => DepartmentTypes.Fss;

        protected override Type SupportObjectType => typeof(FssDocFlowAdapterData);

        protected override bool CheckSupportObject(DbDocFlowsAdapterData data)
        {
            return data.SupportObject is FssDocFlowAdapterData;
        }

        /// <summary>
        /// A null state means there is nothing to record, so the method returns before any database
        /// access. A record missing for the id, type code and box throws ArgumentException.
        /// GenerateProgressAsync may also change docFlow.DocFlowState, so it must run before
        /// UpdateAsync for that change to be saved together with the new progress.
        /// </summary>
        public override async Task UpdateProgressAsync(IContainer container,
            Interfaces.Handlers.MkResult.IMkResultAdapter resultAdapter, DocumentType mainDocumentType,
            DocFlowState? docFlowState, string boxName)
        {
            if (docFlowState == null)
                return;

            var docFlowId = container.Package.DocFlowId;
            var docFlowType = container.Package.DocFlowType;
            var transactionType = container.Package.TransactionType;

            var docFlow = await DocFlowsRepo.GetFirstWhereAsync(q =>
                q.DocFlowId == docFlowId && q.DocFlowType == docFlowType.GetCode() && q.BoxName == boxName);
            if (docFlow == null)
                throw new ArgumentException(
                    $"По переданному docFlowId  [{docFlowId}] не найдено ДО для обновления статуса по транзакции!");

            // The read flag is cleared only for transactions not marked hidden for the user.
            // Hidden ones leave the current read state as it is.
            if (!transactionType.IsHideForUser)
                docFlow.IsRead = false;

            var progress = GenerateProgressAsync(container, resultAdapter, docFlow, docFlowState.Value, mainDocumentType);
            docFlow.Progress = progress;
            await DocFlowsRepo.UpdateAsync(docFlow);
        }

        /// <summary>
        /// Генерирует json с состоянием ЭДО
        /// </summary>
        /// <param name="container">Транспортный контейнер</param>
        /// <param name="resultAdapter">Разобранный результат обработки транспортного контейнера в распознаннок МК</param>
        /// <param name="docFlow">Запись в БД об обновляемом ЭДО</param>
        /// <param name="docFlowState">Состояние транзакции</param>
        /// <param name="documentType">Основной тип заголовочного документа в распознанном МК</param>
        /// <returns>Сериализованный в Json объект ProgressInfo</returns>
        private string GenerateProgressAsync(IContainer container, Interfaces.Handlers.MkResult.IMkResultAdapter resultAdapter,
            FssDocFlow docFlow, DocFlowState docFlowState, DocumentType documentType)
        {
            var transactionType = container.Package.TransactionType;
            // Rebuilds the ProgressInfo object from the JSON stored on the record so it can be
            // changed and serialized again.
            var progressInfo = ProgressFactory.CreateProgress(docFlow.Progress);

            //Транзакции
            if (transactionType.Finished || documentType.Finished)
            {
                progressInfo.DocFlowCommonState = docFlowState;
                docFlow.DocFlowState = docFlowState;
            }

            // Every stored entry whose code matches the current transaction gets the new state and
            // the local time. If none matches, the entries are left as they were.
            foreach (var dataTransState in progressInfo.TransStates.Where(dataTransState =>
                dataTransState.TransCode == transactionType.Value.Code))
            {
                dataTransState.TransactionState = docFlowState;
                dataTransState.Date = DateTime.Now;
            }

            var isNotification = container.Package.DocFlowType.Equals(FssDocFlowType.Notification);
            var isFirstTransaction = container.Package.TransactionType.GetCode() == 1;

            // Returns the normal result unless all three hold: the flow is a Notification, the
            // transaction code is 1, and the document type is not in _fullTransactionDocuments.
            // For example, states [1: DocFlowCreated, 2: NotDefined, 3: NotDefined] and a listed
            // document type return unchanged apart from the loop above.
            if (!(isNotification && isFirstTransaction && !_fullTransactionDocuments.Contains(documentType)))
            {
                return JsonConvert.SerializeObject(progressInfo);
            }

            // Needs at least one stored entry, since First throws on an empty list. It takes the
            // first entry in the order CreateDocFlowProgress added them.
            var oldState = progressInfo.TransStates.First();

            oldState.TransactionState = docFlowState;
            // In the collapse case, [1, 2, 3] becomes [1] carrying the new state. The remaining
            // transactions disappear from the progress.
            progressInfo.TransStates = new List<TransState>
            {
                oldState
            };

            // Unlike the branch above, the overall state is set here even when neither the
            // transaction nor the document is final.
            progressInfo.DocFlowCommonState = docFlowState;
            docFlow.DocFlowState = docFlowState;

            return JsonConvert.SerializeObject(progressInfo);
        }

        /// <summary>
        /// Создает json с состоянием ЭДО по умолчанию
        /// </summary>
        /// <param name="docFlowId">Идентификатор ДО</param>
        /// <param name="docFlowType">Тип ДО</param>
        /// <returns>Сериализованный в Json объект ProgressInfo</returns>
        protected override string CreateDocFlowProgress(string docFlowId, DocFlowType docFlowType)
        {
            // Version is 1 and the overall state is NotDefined. DepartmentType takes the base
            // type's OldEnglishName.
            var progressInfo = new ProgressInfo
            {
                DepartmentType = docFlowType.Value.BaseType.OldEnglishName,
                DocFlowId = docFlowId,
                DocFlowType = docFlowType.Value.Code,
                DocFlowCommonState = DocFlowState.NotDefined,
                TransStates = new List<TransState>(),
                Version = 1,
            };

            var transactionTypes = docFlowType.GetTransactionType();
            foreach (var tx in transactionTypes)
            {
                // One entry is added per transaction type returned by GetTransactionType. For
                // types with codes 1, 2 and 3 the entries start as DocFlowCreated, NotDefined and
                // NotDefined.
                var state = tx.Value.Code == 1 ? DocFlowState.DocFlowCreated : DocFlowState.NotDefined;
                progressInfo.TransStates.Add(new TransState
                {
                    TransCode = tx.Value.Code,
                    TransactionState = state,
                    DisplayName = tx.UserReadableDescription
                });
            }

            return JsonConvert.SerializeObject(progressInfo);
        }

        /// <summary>
        /// Runs the base initialization first, then sets GroupGuid. A Requirement-group record with
        /// a non-empty IdMessage takes IdMessage as its guid and stops. A record with no group, or
        /// in the SickLeave or Notice group, gets a fresh guid. It may then inherit the guid of an
        /// earlier record for the same sick leave.
        /// </summary>
        protected override async Task AddInitialData(FssDocFlow docFlow, object supportObject)
        {
            await base.AddInitialData(docFlow, supportObject);

            // When the support object is not FssDocFlowAdapterData, the Requirement shortcut is
            // skipped and only the group rules below apply.
            if (supportObject is FssDocFlowAdapterData castedObject)
            {
                // Для предписания устанавливаем Guid из айди сообщения
                if (!string.IsNullOrEmpty(castedObject.IdMessage))
                {
                    if (docFlow.GroupId.HasValue)
                    {
                        if (docFlow.GroupId.Value == FssGroups.Requirement.Value)
                        {
                            docFlow.GroupGuid = castedObject.IdMessage;
                            return;
                        }
                    }
                }
            }
            
            //Для всех остальных ставим новые

            if (docFlow.GroupId.HasValue)
            {
                // Any group other than sick leave and notices (listed one row a group guid) keeps the
                // group guid it already has. A record with no group id falls through and gets a new guid.
                if (docFlow.GroupId.Value != FssGroups.SickLeave.Value && docFlow.GroupId.Value != FssGroups.Notice.Value)
                {
                    return;
                }
            }

            // Format "N" gives 32 hex digits without hyphens.
            docFlow.GroupGuid = $"{Guid.NewGuid():N}";

            //Определим снилс и номер б/л
            var snils = docFlow.PersonSnils;
            var sickLeaveNumber = docFlow.SickLeaveNumber;
            // Without both SNILS and sick-leave number, the fresh guid is kept.
            if (string.IsNullOrEmpty(snils) || string.IsNullOrEmpty(sickLeaveNumber))
                return;
            
            // Takes the first record in the same box with the same SNILS and sick-leave number.
            // Reusing its guid puts all records for one sick leave into one group. If none exists,
            // the fresh guid stays.
            var previousDocFlow = await DocFlowsRepo.GetFirstWhereAsync(x =>
                x.PersonSnils == snils 
                && x.SickLeaveNumber == sickLeaveNumber 
                && x.BoxName == docFlow.BoxName);

            if (previousDocFlow == null)
                return;
            
            docFlow.GroupGuid = previousDocFlow.GroupGuid;
        }

        /// <summary>
        /// DepartmentCode comes from Kp. LastUpdateDate starts equal to SendDate, and
        /// SickLeaveAction is stored as its integer value. Progress uses the FSS override of
        /// CreateDocFlowProgress above.
        /// </summary>
        protected override FssDocFlow CreateDocFlowDesc(DbDocFlowsAdapterData docFlowsAdapterData, object supportObject)
        {
            var data = supportObject as FssDocFlowAdapterData;
            var descr = new FssDocFlow
            {
                BoxName = docFlowsAdapterData.BoxName,
                DocFlowId = docFlowsAdapterData.DocFlowId,
                DocFlowName = docFlowsAdapterData.Description,
                DocFlowType = docFlowsAdapterData.DocFlowType.Value.Code,
                Filename = docFlowsAdapterData.FileName,
                Inn = docFlowsAdapterData.OrgInfo?.Inn,
                VersForm = docFlowsAdapterData.FormVersion,
                SendDate = docFlowsAdapterData.SendDate,
                DepartmentCode = data.Kp,
                ReportingYear = docFlowsAdapterData.ReportingYear,
                ReportingRange = docFlowsAdapterData.ReportingRange,
                Progress = CreateDocFlowProgress(docFlowsAdapterData.DocFlowId, docFlowsAdapterData.DocFlowType),
                OrgName = docFlowsAdapterData.OrgInfo?.OrgName,
                Kpp = docFlowsAdapterData.OrgInfo?.Kpp,
                DocumentIdentificate = docFlowsAdapterData.Knd,
                IsRead = false,
                GroupId = data.Group?.Value,
                IsVisible = false,
                ProgressVersion = 1.ToString(),
                DocFlowState = DocFlowState.NotDefined,
                Rns = data.Rns,
                PersonSnils = data.PersonSnils,
                SickLeaveNumber = data.SickLeaveNumber,
                LastUpdateDate = docFlowsAdapterData.SendDate,
                MainDocumentType = data.MainDocumentType,
                SickLeaveAction = (int)data.SickLeaveAction
            };

            return descr;
        }

        /// <summary>
        /// Finds the record by id, type code and box and throws ArgumentException if it is missing.
        /// Only SickLeave and Requirement groups continue. A single special case can end the method
        /// early. Otherwise the FSS creator computes the visible state and description, and the
        /// record is saved.
        /// </summary>
        public override async Task UpdateVisibleStateDescriptionAsync(IContainer container, Interfaces.Handlers.MkResult.IMkResultAdapter resultAdapter, DocumentType mainDocumentType, string boxName)
        {
            Logger.LogTrace("Запуск обновления DocFlowVisibleState");
            var docFlowId = container.Package.DocFlowId;
            var docFlowType = container.Package.DocFlowType.GetCode();

            Logger.LogTrace($"Получаем ЭДО [DocFlowId={docFlowId}, DocFlowType={docFlowType}]");

            var docFlow = await DocFlowsRepo.GetFirstWhereAsync(q =>
                q.DocFlowId == docFlowId && q.DocFlowType == docFlowType && q.BoxName == boxName);

            if (docFlow == null)
            {
                Logger.LogTrace("ЭДО не найдено");
                throw new ArgumentException($"По переданному docFlowId  [{docFlowId}] не найдено ДО для установки VisibleStateDescription!");
            }

            // A null GroupId equals neither value, so records without a group return here.
            if (!(docFlow.GroupId == FssGroups.SickLeave.Value || docFlow.GroupId == FssGroups.Requirement.Value))
            {
                Logger.LogTrace("Группа ЭДО не поддерживает DocFlowVisibleState!");
                return;
            }

            var visibleStateCreator = _visibleStateFactory.GetCreator(DepartmentTypes.Fss);
            
            // Type code 6 with main document type 23 is checked against the group. If any record
            // with the same GroupGuid and box has type code 7, this record is saved as Completed
            // with the description "Завершено" and the creator is skipped.
            if (docFlow.DocFlowType == 6 &&
                docFlow.MainDocumentType == 23)
            {
                var confirmation = await DocFlowsRepo.CountWhere(q => q.GroupGuid == docFlow.GroupGuid 
                                                                      && q.DocFlowType == 7 
                                                                      && q.BoxName == docFlow.BoxName);
                if (confirmation > 0)
                {
                    //есть ТС319, поэтому эту транзакцию перегрузим дальше 
                    Logger.LogInformation($"не обновляем статус ТС317, т.к. существует ТС319 в БД. Ставим завершено!");
                    docFlow.DocFlowVisibleState = DocFlowVisibleState.Completed;
                    docFlow.DocFlowStateDescription = "Завершено";
                    await DocFlowsRepo.UpdateAsync(docFlow);
                    
                    //также обновим статус по эдо, принадлежащих той же группе
                    var docFlows = await DocFlowsRepo.FindAllByWhereAsync(q =>
                        q.GroupGuid == docFlow.GroupGuid && q.DocFlowType == 6 
                                                         && q.Id != docFlow.Id);
                    if (docFlows != null && docFlows.Any())
                    {
                        foreach (var doc in docFlows)
                        {
                            doc.DocFlowVisibleState = DocFlowVisibleState.Completed;
                            doc.DocFlowStateDescription = "Завершено";
                            await DocFlowsRepo.UpdateAsync(doc);
                        }
                    } 

                    return;
                }
            }

            // The creator receives the recognised main dictionary, the incoming document and
            // transaction types, and the record's stored main document type and state.
            var result = await visibleStateCreator?.GetVisibleStateDescription(resultAdapter.MainDictionary,
                mainDocumentType, container.Package.TransactionType, docFlow.MainDocumentType, docFlow.DocFlowState);

            // A null result leaves the record untouched and unsaved.
            if (result == null)
            {
                Logger.LogTrace("GetVisibleStateDescription вернул null");
                return;
            }

            docFlow.DocFlowVisibleState = result.VisibleState;
            docFlow.DocFlowStateDescription = result.Description;

            await DocFlowsRepo.UpdateAsync(docFlow);
            Logger.LogTrace("Успешное обновление ЭДО");
        }
    }
}
