/*
 * Adds sick-leave behaviour to the FSS flow manager. For Subscription flows that carry a
 * PayoutStatus document, FillDocFlowData copies the normalised SNILS and sick-leave number into
 * the flow when those fields are empty. It also reuses the GroupGuid of another flow in the same
 * box with the same pair. After the flow is saved, PostProcessByDocFlow refreshes the FSS-sourced
 * person record keyed by the flow's SNILS. For a ResultOfRequestELN transaction on a positive
 * flow, it then passes the document data to the sick-leave inserter. Each step reads
 * MkResult.MainDocumentDictionary and throws if MkResult is null when it needs it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.Entities.MainDb.Response;
using Db.Interfaces.Extensions;
using Db.Interfaces.Interfaces.Dover.Repo;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.PoADb.Repo;
using EdoHandler.MessageHandler.DbDocFlowTransactionManagers.Abstract;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.FssSickLeaveInfoInserter;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionInfo;
using EdoHandler.MessageHandler.Models;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.DbTransAdapterInfo;
using EdoHandler.Regulations.Models.DirectionsInfo;
using Microsoft.Extensions.Logging;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using MK.ResultAdapter.Extensions;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Departments.FSS;

using NaturalPersonExtension = Db.Interfaces.Extensions.NaturalPersonExtension;

using FssSubscriptionDocType = ZalneTro.Departments.FSS.DocFlow.Subscription.DocumentType;
using FssNotifyDocType = ZalneTro.Departments.FSS.DocFlow.Notification.DocumentType;
using FssDocFlowType = ZalneTro.Departments.FSS.DocFlow.DocFlowType;
using FssRequestSickLeaveTransactionType = ZalneTro.Departments.FSS.DocFlow.RequestSickLeave.TransactionType;
using FssSickLeaveTransactionType = ZalneTro.Departments.FSS.DocFlow.SickLeave.TransactionType;

namespace EdoHandler.MessageHandler.DbDocFlowTransactionManagers.Managers.Fss
{
    /// <summary>
    /// Adds person and sick-leave table maintenance to the FSS base flow by overriding both of its
    /// hooks.
    /// </summary>
    internal class FssSickLeaveDbDocFlowTransactionManager : FssDbDocFlowTransactionManager
    {
        private readonly INaturalPersonRepo _naturalPersonRepo;

        private readonly IFssSickLeaveInfoInserter _sickLeaveInfoInserter;

        /// <summary>
        /// Subscription and Notification document types that allow the person record to be
        /// refreshed. IsNeedUpdateNaturalPersonRepo intersects the current DocumentTypes with this
        /// set.
        /// </summary>
        private readonly ISet<DocumentType> _proactiveDocumentTypes = new HashSet<DocumentType>
        {
            FssSubscriptionDocType.InformationAboutInsured,
            FssSubscriptionDocType.ResponseRequestCheck,
            FssSubscriptionDocType.PayoutStatusRequest,
            FssSubscriptionDocType.InformationAboutLifeEvents,
            FssSubscriptionDocType.NoticeOfTerminationOfCareLeave,
            FssSubscriptionDocType.SubscriptionNotificationEmployeeELN,
            FssSubscriptionDocType.SubscriptionNotificationELN,
            FssSubscriptionDocType.UnsubscriptionNotificationEmployeeELN,
            FssSubscriptionDocType.UnsubscriptionNotificationELN,
            FssSubscriptionDocType.PayoutStatus,
            FssSubscriptionDocType.SalaryInformationRequest,
            FssNotifyDocType.RequestCheckData,
            FssNotifyDocType.NotificationStatusPayment,
            FssNotifyDocType.NotificationChangeEln,
            FssNotifyDocType.InformationDataInconformity,
        };

        public FssSickLeaveDbDocFlowTransactionManager(IContainer workedContainer,
                                                       IMkResultAdapter mkResult,
                                                       DirectionInfo directionInfo,
                                                       IDbTransInfoGeneratorFactory dbTransInfoGeneratorFactory,
                                                       IDbTransactionAdapterFactory dbTransactionAdapterFactory,
                                                       IDbDocFlowsAdapterFactory dbDocFlowsAdapterFactory,
                                                       IDbDocFlowAdapterDataGenerator dbDocFlowAdapterDataGenerator,
                                                       ILogger<FssDbDocFlowTransactionManager> logger,
                                                       INaturalPersonRepo naturalPersonRepo,
                                                       IDocFlowsRepo<FssDocFlow> fssDocFlowsRepo, 
                                                       IFssSickLeaveInfoInserter sickLeaveInfoInserter,
                                                       IDocFlowResponseRepo<FssResponse> docFlowResponseRepo) : base(workedContainer, mkResult,
                                                                                                                     directionInfo,
                                                                                                                     dbTransInfoGeneratorFactory,
                                                                                                                     dbTransactionAdapterFactory,
                                                                                                                     dbDocFlowsAdapterFactory,
                                                                                                                     dbDocFlowAdapterDataGenerator,
                                                                                                                     logger,
                                                                                                                     fssDocFlowsRepo,
                                                                                                                     docFlowResponseRepo)
        {
            _naturalPersonRepo = naturalPersonRepo;

            _sickLeaveInfoInserter = sickLeaveInfoInserter;

        }

        /// <summary>
        /// The person update comes first. It is skipped when the flow has no SNILS, which
        /// FillDocFlowData may have just filled in.
        /// </summary>
        protected override async Task PostProcessByDocFlow(FssDocFlow fssDocFlow, TransInfo transInfo, long transactionId)
        {
            await UpdatePersonDataAsync(fssDocFlow.PersonSnils);

            await AppendDbRequestSickLeaveInfoAsync(fssDocFlow);
        }

        /// <summary>
        /// Only Subscription flows whose documents include PayoutStatus are enriched. Every other
        /// case returns false, so it adds nothing to the base's update decision.
        /// </summary>
        protected override async Task<bool> FillDocFlowData(FssDocFlow fssDocFlow)
        {
            if (MkResult == null)
            {
                throw new Exception("Ошибка. Не переданы данные для документа в менеджер ФСС!");
            }

            if (WorkContainer.Package.DocFlowType == FssDocFlowType.Subscription
             && DocumentTypes.Contains(FssSubscriptionDocType.PayoutStatus))
            {
                // Dashes and spaces are stripped so the stored values can be compared across
                // documents. For example, "123-456-789 01" becomes "12345678901".
                string personSnils = MkResult.MainDocumentDictionary.FirstOrDefaultTx(MkFlagsConst.Snils).Replace("-", "").Replace(" ", "");
                string sickLeaveNumber = MkResult.MainDocumentDictionary.FirstOrDefaultTx(MkFlagsConst.NumLn).Replace("-", "").Replace(" ", "");

                bool isNeedUpdate = false;

                // Existing values are never overwritten; a field is filled only when the flow's
                // field is empty and the document supplies a value.
                if (string.IsNullOrEmpty(fssDocFlow.PersonSnils) && !string.IsNullOrEmpty(personSnils))
                {
                    fssDocFlow.PersonSnils = personSnils;
                    isNeedUpdate = true;
                }

                if (string.IsNullOrEmpty(fssDocFlow.SickLeaveNumber) && !string.IsNullOrEmpty(sickLeaveNumber))
                {
                    fssDocFlow.SickLeaveNumber = sickLeaveNumber;
                    isNeedUpdate = true;
                }

                // When both SNILS and sick-leave number are set, the flow adopts the GroupGuid of
                // a flow in the same box that has the same pair. This lets flows for one sick
                // leave share a group.
                if (fssDocFlow.IsSnilsAndSickleaveFilled())
                {
                    FssDocFlow? anotherExistingFssDocFlow = await FssDocFlowsRepo.GetFirstWhereAsync(q => q.PersonSnils == personSnils
                                                                                                        && q.SickLeaveNumber == sickLeaveNumber
                                                                                                        && q.BoxName == fssDocFlow.BoxName);
                    if (anotherExistingFssDocFlow != null)
                    {
                        fssDocFlow.GroupGuid = anotherExistingFssDocFlow.GroupGuid;
                    }
                }

                return isNeedUpdate;
            }

            return false;
        }

        /// <summary>
        /// An empty or null SNILS returns before the MkResult check, so that case never throws.
        /// </summary>
        private async Task UpdatePersonDataAsync(string? snils)
        {
            if (string.IsNullOrEmpty(snils))
            {
                return;
            }

            if (MkResult == null)
            {
                throw new Exception("Ошибка. Не переданы данные для документа в менеджер ФСС для заполнения справочников!");
            }

            // Records are refreshed only for old-sick-leave transactions or for proactive
            // Subscription or Notification documents; see IsNeedUpdateNaturalPersonRepo.
            if (IsNeedUpdateNaturalPersonRepo())
            {
                // A person is looked up by SNILS together with the FssService source, so records
                // from other sources such as OmsService stay separate. A missing record is
                // inserted at once with an Id built from a new GUID, upper-cased, with dashes
                // turned into underscores.
                NaturalPerson? naturalPerson = await _naturalPersonRepo.GetFirstWhereAsync(r => r.Snils == snils && r.Employee == PersonFrom.FssService);
                if (naturalPerson == null)
                {
                    naturalPerson = new NaturalPerson
                    {
                        Id = Guid.NewGuid().ToString().Replace("-", "_").ToUpper(),
                        Snils = snils,
                        Employee = PersonFrom.FssService
                    };
                    await _naturalPersonRepo.InsertAsync(naturalPerson);
                }

                // The way the name is read depends on the transaction: old-sick-leave transactions
                // use GetFioOldSickleave, and all others use GetFioNewSickleave.
                Employee employee = IsOldSickLeaveContainsTransaction() ? MkResult.MainDocumentDictionary.GetFioOldSickleave() : MkResult.MainDocumentDictionary.GetFioNewSickleave();

                // Gender is always overwritten with the document's value, which may be null.
                naturalPerson.Gender = MkResult.MainDocumentDictionary.FirstOrDefaultTxNullable(MkFlagsConst.Gender);

                bool needUpdate = await FillNamePersonAsync(naturalPerson, employee);
                // Any non-empty gender forces a save, even when it matches the stored value.
                needUpdate |= !string.IsNullOrEmpty(naturalPerson.Gender);

                // These empty-name resets run after the names are filled and do not set needUpdate
                // by themselves.
                if (naturalPerson.LastNameEmpty())
                {
                    naturalPerson.ResetLastName();
                }
                if (naturalPerson.FirstNameEmpty())
                {
                    naturalPerson.ResetFirstName();
                }
                if (naturalPerson.PatronymicEmpty())
                {
                    naturalPerson.ResetPatronymic();
                }

                if (needUpdate)
                {
                    await _naturalPersonRepo.UpdateAsync(naturalPerson);
                }
            }
        }

        /// <summary>
        /// Copies name parts from the document into the record and reports whether any changed.
        /// When both the document and the record have no name parts at all, it borrows them from
        /// the OmsService record with the same SNILS. It does this by writing them into the
        /// employee object.
        /// </summary>
        private async Task<bool> FillNamePersonAsync(NaturalPerson naturalPerson, Employee employee)
        {
            bool needUpdate = false;

            if (string.IsNullOrEmpty(employee.LastName) &&
                string.IsNullOrEmpty(employee.FirstName) &&
                string.IsNullOrEmpty(employee.Patronymic) &&
                string.IsNullOrEmpty(naturalPerson.LastName) &&
                string.IsNullOrEmpty(naturalPerson.FirstName) &&
                string.IsNullOrEmpty(naturalPerson.Patronymic))
            {
                NaturalPerson? omsNaturalPerson = await _naturalPersonRepo.GetFirstWhereAsync(r => r.Snils == naturalPerson.Snils && r.Employee == PersonFrom.OmsService);
                if (omsNaturalPerson != null)
                {
                    employee.LastName = omsNaturalPerson.LastName;
                    employee.FirstName = omsNaturalPerson.FirstName;
                    employee.Patronymic = omsNaturalPerson.Patronymic;
                }
            }

            // Each part is copied only if the document has a value and it differs from the stored
            // value ignoring case. For example, "ABC" against a stored "abc" changes nothing.
            if (!string.IsNullOrEmpty(employee.LastName))
            {
                if (naturalPerson.LastName?.ToLower() != employee.LastName?.ToLower())
                {
                    naturalPerson.LastName = employee.LastName;
                    needUpdate = true;
                }
            }

            if (!string.IsNullOrEmpty(employee.FirstName))
            {
                if (naturalPerson.FirstName?.ToLower() != employee.FirstName?.ToLower())
                {
                    naturalPerson.FirstName = employee.FirstName;
                    needUpdate = true;
                }
            }

            if (!string.IsNullOrEmpty(employee.Patronymic))
            {
                if (naturalPerson.Patronymic?.ToLower() != employee.Patronymic?.ToLower())
                {
                    naturalPerson.Patronymic = employee.Patronymic;
                    needUpdate = true;
                }
            }

            return needUpdate;
        }

        /// <summary>
        /// Sick-leave data is written only for flows in the Positive state. Otherwise it logs a
        /// warning and returns.
        /// </summary>
        private async Task AppendDbRequestSickLeaveInfoAsync(FssDocFlow fssDocFlow)
        {
            if (fssDocFlow.DocFlowState != DocFlowState.Positive)
            {
                Logger.LogWarning("Статус ЭДО не положительный. Не пишем информацию о больничном в fss_ln");
                return;
            }

            // Only a ResultOfRequestELN transaction supplies the data to insert. MkResult is
            // checked only on this path.
            if (IsResultOfRequestElnTransaction())
            {
                if (MkResult == null)
                {
                    throw new Exception("Ошибка. Не переданы данные для документа в менеджер ФСС для заполнения данных о больничном!");
                }

                await _sickLeaveInfoInserter.AppendDbAsync(new FssSickLeaveParams
                {
                    MainDocDic = MkResult.MainDocumentDictionary,
                    FssDocFlow = fssDocFlow,
                    TransactionType = WorkContainer.Package.TransactionType
                });
            }
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this is old-sick-leave OR
        /// (Subscription-or-Notification AND at least one proactive document type).
        /// </summary>
        private bool IsNeedUpdateNaturalPersonRepo()
        {
            return IsOldSickLeaveContainsTransaction()
                || (WorkContainer.Package.DocFlowType == FssDocFlowType.Subscription || WorkContainer.Package.DocFlowType == FssDocFlowType.Notification)
                && DocumentTypes.Intersect(_proactiveDocumentTypes).Any();
        }

        #region OldSickLeave

        private bool IsResultOfRequestElnTransaction()
        {
            return WorkContainer.Package.TransactionType == FssRequestSickLeaveTransactionType.ResultOfRequestELN;
        }

        /// <summary>
        /// Old-sick-leave transactions are ResultOfRequestELN from the RequestSickLeave flow and
        /// InsurerInformationELN from the SickLeave flow.
        /// </summary>
        private bool IsOldSickLeaveContainsTransaction()
        {
            return IsResultOfRequestElnTransaction() ||
                   WorkContainer.Package.TransactionType == FssSickLeaveTransactionType.InsurerInformationELN;
        }

        #endregion
    }
}
