/*
 * Fills the FSS-specific fields of a doc flow short-info object, on top of the generic collector
 * it derives from, by overriding its department, error type, progress and group hooks.
 * AddDerivedInfo does the main work in order: it copies flow fields, reads the expiry of a pending
 * response, resolves the person by SNILS, gathers related flows, and then, only for payout status
 * requests and notifications, reads request ids from the flow's transaction with code 1.
 * BuildProgress takes notification states from the flow's stored progress instead of its
 * transactions. The injected repositories are held in read-only fields and shared by these steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Common.Interfaces.Models.DocFlowTrans;
using Common.ProgressEdo;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.Entities.MainDb.Response;
using Db.Interfaces.Extensions;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.PoADb.Repo;
using EdoHandler.Regulations.Enums.Departments.Fss;
using Fss.Services.Interfaces;
using Fss.Services.Models;
using Helper.Static.Common.Serialization;
using Microsoft.Extensions.Logging;
using Services.Shared.Interfaces;
using Services.Shared.Interfaces.Generics;
using Services.Shared.Models;
using Services.Shared;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Departments;
using ZalneTro.Departments.FSS.DocFlow;
using RequestTypes = ZalneTro.Departments.FSS.DocFlow.Subscription.DocumentType;
using NotificationTypes = ZalneTro.Departments.FSS.DocFlow.Notification.DocumentType;

namespace Fss.Services
{
    public class DocFlowShortInfoCollector : DocFlowShortInfoCollectorBase<FssDocFlow, FssTransInfo, FssGroups, FssDocFlowShortInfo>
    {
        /// <summary>
        /// Used only to find a response in the Created state for the flow, whose expiry date
        /// becomes the answer deadline.
        /// </summary>
        private readonly IDocFlowResponseRepo<FssResponse> _fssResponseRepo;
        private readonly INaturalPersonRepo _personRepo;
        /// <summary>
        /// Returns flows that share a group guid; the result can include the flow itself, which
        /// AddRelatedDocFlows filters out.
        /// </summary>
        private readonly IChildrenDocFlowCollector<FssDocFlow> _childrenCollector;

        public DocFlowShortInfoCollector(
            ILogger<DocFlowShortInfoCollector> logger,
            IMessagePreparer messagePreparer,
            ITransactionsRepo<FssDocFlow, FssTransInfo> transactionsRepo,
            IDocFlowsRepo<FssDocFlow> docFlowsRepo,
            ITransactionOrderFactory transactionOrderFactory,
            Common.ProgressEdo.Interfaces.IProgressFactory progressFactory,
            IDocFlowResponseRepo<FssResponse> fssResponseRepo,
            INaturalPersonRepo personRepo,
            IChildrenDocFlowCollector<FssDocFlow> childrenCollector)
            : base(logger, messagePreparer, transactionsRepo, docFlowsRepo, transactionOrderFactory, progressFactory)
        {
            _fssResponseRepo = fssResponseRepo;
            _personRepo = personRepo;
            _childrenCollector = childrenCollector;
        }

        protected override DepartmentType DepartmentType => DepartmentType.Fss;

        protected override DocFlowType ErrorDocFlowType => DocFlowType.ErrorPackageHandling;

        protected override async Task AddDerivedInfo(FssDocFlow docFlow, FssDocFlowShortInfo resObject)
        {
            resObject.Rns = docFlow.Rns;
            // Keeps only the file name without folder or extension, so "dir/reestr_01.xml" gives
            // "reestr_01"; a null or empty name is copied as it is.
            resObject.Reestr = string.IsNullOrEmpty(docFlow.Filename) ? docFlow.Filename : Path.GetFileNameWithoutExtension(docFlow.Filename);
            
            // True only for a notification flow whose main document type equals the
            // ApplicationCertificateSettlements code from the request enum.
            resObject.ResponseRequestCheck = docFlow.DocFlowType == (int)DocFlowType.Notification
                                             && docFlow.MainDocumentType == (int)RequestTypes.ApplicationCertificateSettlements;
            
            // The first matching Created response is used; if there is none, AnswerTill is left
            // unchanged.
            var response = await _fssResponseRepo.GetFirstWhereAsync(r => r.IdDocFlow == docFlow.Id && r.State == Db.Interfaces.Entities.MainDb.DocFlows.DocFlowResponseState.Created);

            if (response != null)
            {
                resObject.AnswerTill = response.ExpireDate;
            }

            resObject.Snils = docFlow.PersonSnils;
            resObject.SickLeave = docFlow.SickLeaveNumber;
            // Null when the SNILS is empty, no person is found, or all three name parts are empty.
            resObject.Person = await GetPersonName(docFlow.PersonSnils);
            resObject.SickLeaveAction = docFlow.SickLeaveAction;
            resObject.DocFlowType = docFlow.DocFlowType;
            resObject.MainDocumentType = docFlow.MainDocumentType;
            resObject.BoxName = docFlow.BoxName;
            resObject.NeedReadingConfirmation = CheckNeedReadingConfirmation(docFlow);

            // Related flows are gathered before the type check below, so every flow type gets
            // them.
            await AddRelatedDocFlows(docFlow, resObject);

            // Request details are read only for payout status requests and for notifications of any
            // type; everything else stops here.
            if ((docFlow.DocFlowType != (int)DocFlowType.Subscription
                 || docFlow.MainDocumentType != (int) RequestTypes.PayoutStatusRequest)
                && docFlow.DocFlowType != (int)DocFlowType.Notification)
            {
                return;
            }

            // The flow's first transaction (code 1 in both flows) holds the request's registry number and ids.
            var lastAnnulment = await TransactionsRepo.GetFirstWhereAsync(r => r.DocFlowId == docFlow.Id
                                                                               && r.TransCode
                                                                               == 1);

            // With no code 1 transaction, the request fields stay unset.
            if (lastAnnulment == null)
            {
                return;
            }

            // A null result from the stored JSON also leaves the request fields unset.
            var transInfo = lastAnnulment.TransCommonInfo.JsonDeserialize<FssDocFlowTransInfo>();

            if (transInfo == null)
            {
                return;
            }

            // The registry number is set only for payout status requests and only when it is
            // non-empty; notifications never get it.
            if (docFlow.DocFlowType == (int)DocFlowType.Subscription
                && docFlow.MainDocumentType == (int) RequestTypes.PayoutStatusRequest 
                && !string.IsNullOrEmpty(transInfo.ReestrNumber))
            {
                resObject.ReestrNumber = transInfo.ReestrNumber;
            }

            // Both ids are copied for both kinds of flow, even when they are null.
            resObject.UuidRequest = transInfo.UuidRequest;
            resObject.IdRequirement = transInfo.IdRequirement;
        }

        protected override void BuildProgress(FssDocFlow docFlow, List<FssTransInfo> trans, DocFlowShortInfo resObject)
        {
            // For notifications, the states come from the flow's stored
            // progress, ordered for the department, and the passed transactions are not used.
            if (docFlow.DocFlowType == (int) DocFlowType.Notification)
            {
                var progress = ProgressFactory.CreateProgress(docFlow.Progress);
                // The order depends on the department (Fss) and on the flow type passed below.
                var transactionOrder = TransactionOrderFactory.GetTransactionOrder(DepartmentType);

                resObject.TransStates = transactionOrder.Order(docFlow.DocFlowType, progress.TransStates);
                resObject.DocFlowCommonState = progress.DocFlowCommonState;

                return;
            }

            // Every other flow type uses the base logic built from the passed transactions.
            base.BuildProgress(docFlow, trans, resObject);
        }

        protected override List<FssGroups> GetGroupsItems()
        {
            return FssGroups.GetAllItems();
        }

        /// <summary>
        /// Builds a name only when at least one name part is present, so callers can treat a null
        /// result as "no usable person".
        /// </summary>
        private async Task<FssPerson?> GetPersonName(string? snils)
        {
            if (string.IsNullOrEmpty(snils))
            {
                return null;
            }

            var person = await _personRepo.SelectBySnils(snils);

            if (person == null)
            {
                return null;
            }

            if (person.LastNameEmpty() &&
                person.FirstNameEmpty() &&
                person.PatronymicEmpty())
            {
                return null;
            }

            return new FssPerson {LastName = person.LastName, FirstName = person.FirstName, Patronymic = person.Patronymic};
        }

        private async Task AddRelatedDocFlows(FssDocFlow docFlow, FssDocFlowShortInfo resObject)
        {
            // Because && binds tighter than ||, every sick-leave group flow qualifies, but a
            // requirement group flow qualifies only for one of the main document types in
            // CheckRequirementRelatedMainDocumentType.
            if (docFlow.GroupId == FssGroups.SickLeave.Value
                || docFlow.GroupId == FssGroups.Requirement.Value && CheckRequirementRelatedMainDocumentType(docFlow.MainDocumentType))
            {
                var res = await _childrenCollector.GetChildren(docFlow.GroupGuid);

                // The flow being described is removed so it is not listed as related to itself.
                var children = res.Where(x => x.Id != docFlow.Id).ToList();

                // A salary information request pulls in every other flow for the same SNILS that
                // is not itself a salary information request.
                if (docFlow.DocFlowType == DocFlowType.Subscription.GetCode()
                    && docFlow.MainDocumentType == RequestTypes.SalaryInformationRequest.GetCode())
                {
                    var docFlows = await DocFlowsRepo.FindAllByWhereAsync(df =>
                        df.PersonSnils == docFlow.PersonSnils &&
                        (df.DocFlowType != DocFlowType.Subscription.GetCode() ||
                         df.MainDocumentType != RequestTypes.SalaryInformationRequest.GetCode()));
                    
                    if (docFlows.Any())
                    {
                        // Flows whose Id is already in the list are skipped, so a flow found by
                        // both queries appears once.
                        children.AddRange(docFlows.Where(df => children.All(c => c.Id != df.Id)).ToList());
                    }
                }
                else if (docFlow.GroupId == FssGroups.SickLeave.Value)
                {
                    // For example, a sick leave with SNILS X gets every Subscription salary
                    // information request for X added as related.
                    var docFlows = await DocFlowsRepo.FindAllByWhereAsync(df =>
                        df.PersonSnils == docFlow.PersonSnils &&
                        df.DocFlowType == DocFlowType.Subscription.GetCode() &&
                        df.MainDocumentType == RequestTypes.SalaryInformationRequest.GetCode());

                    if (docFlows.Any())
                    {
                        children.AddRange(docFlows.Where(df => children.All(c => c.Id != df.Id)).ToList());
                    }
                }
                
                // With no related flows, RelatedEdo is not assigned.
                if (children.Any())
                {
                    // Newest first by last update date, each mapped to id, name, state and update
                    // date.
                    resObject.RelatedEdo = children
                        .OrderByDescending(edo => edo.LastUpdateDate)
                        .Select(x => new FssRelatedEdoModel
                        {
                            Id = x.Id,
                            DocFlowName = x.DocFlowName,
                            DocFlowCommonState = x.DocFlowState,
                            LastUpdateDate = x.LastUpdateDate
                        });
                }
            }
        }

        /// <summary>
        /// Matches three request codes and three notification codes; because both sets are compared
        /// with the same int, a code from either set counts.
        /// </summary>
        private bool CheckRequirementRelatedMainDocumentType(int docFlowMainDocumentType)
        {
            return RequestTypes.ApplicationCertificateSettlements.GetCode() == docFlowMainDocumentType
                   || RequestTypes.ResponseToRequestDeskAudit.GetCode() == docFlowMainDocumentType
                   || RequestTypes.ResponseToRequestOnSiteInspection.GetCode() == docFlowMainDocumentType
                   || NotificationTypes.SettlementsCertificate.GetCode() == docFlowMainDocumentType
                   || NotificationTypes.RequirementDocumentsDeskAudit.GetCode() == docFlowMainDocumentType
                   || NotificationTypes.RequirementDocumentsOnSiteInspection.GetCode() == docFlowMainDocumentType;
        }

        /// <summary>
        /// True only for a settlements certificate notification whose stored progress has more than
        /// one state and whose reading confirmation state is still NotDefined; for example, states
        /// [sent, reading confirmation: NotDefined] give true, while a single state gives false.
        /// </summary>
        private bool CheckNeedReadingConfirmation(FssDocFlow docFlow)
        {
            if (docFlow.DocFlowType == DocFlowType.Notification.GetCode()
                && docFlow.MainDocumentType == (int)NotificationTypes.SettlementsCertificate)
            {
                // A null or undeserializable progress fails the check below, so the result is
                // false.
                var progress = docFlow.Progress.JsonDeserialize<ProgressInfo>();

                if (progress?.TransStates != null && progress.TransStates.Count > 1)
                {
                    var currentState = progress.TransStates.FirstOrDefault(r => r.TransCode == (int) ZalneTro.Departments.FSS.DocFlow.Notification.TransactionType.ReadingConfirmation);

                    if (currentState != null && currentState.TransactionState == Common.Interfaces.Enums.DocFlowState.NotDefined)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
