/*
 * Builds the database record for a new social fund document flow, registered under the PFR
 * department type, and recalculates its stored progress as transactions arrive. CheckSupportObject
 * accepts only data carrying a SocFundDocFlowAdapterData support object. CreateDocFlowDesc maps
 * the shared adapter data, plus that object's group and Rns, onto a SocFundDocFlow.
 * BuildDocFlowProgress overrides the base progress update, rewriting the serialized progress and
 * changing the record's own DocFlowState in the same pass so the two stay in step.
 */
using System.Linq;
using Common.ProgressEdo;
using Common.ProgressEdo.Interfaces;
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Db.Interfaces.MainDb.Base;
using EdoHandler.Regulations.Handlers.DbDocFlowsAdapter.Base;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter.Departments;
using Helper.Static.Common.Serialization;
using Microsoft.Extensions.Logging;
using System;
using Common.Interfaces.Enums;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Extensions.Regulations;
using Abstract = ZalneTro.Abstractions.Abstract;
using ReportEfsTransactionType = ZalneTro.Departments.PFR.DocFlow.ReportEfs.TransactionType;

namespace EdoHandler.Regulations.Handlers.DbDocFlowsAdapter
{
    /// <summary>
    /// Сервис отвечающий за формирование модели, для последующего сохранения потока в БД.
    /// </summary>
    internal class SucFundDbDocFlowAdapter : DbDocFlowAdapterBase<SocFundDocFlow>
    {
        /// <summary>
        /// .ctor.
        /// </summary>
        /// <param name="logger">Сервис логирования.</param>
        /// <param name="socFundDocFlowRepo">Репозиторий с документами СФР.</param>
        /// <param name="progressFactory">Сервис работы с прогрессом.</param>
        public SucFundDbDocFlowAdapter(
            ILogger<SucFundDbDocFlowAdapter> logger,
            IDocFlowsRepo<SocFundDocFlow> socFundDocFlowRepo, IProgressFactory progressFactory) : base(socFundDocFlowRepo, logger, progressFactory) { }

        /// <inheritdoc />
        public override Abstract.DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Pfr;
        
        /// <inheritdoc />
        protected override Type SupportObjectType => typeof(SocFundDocFlowAdapterData);

        /// <inheritdoc />
        protected override bool CheckSupportObject(DbDocFlowsAdapterData data)
        {
            // Only this type passes; a null support object is rejected.
            return data.SupportObject is SocFundDocFlowAdapterData;
        }

        /// <inheritdoc />
        protected override SocFundDocFlow CreateDocFlowDesc(DbDocFlowsAdapterData docFlowsAdapterData, object supportObject)
        {
            // Unlike the RPN adapter, the support object is read with null-conditional access, so
            // a missing one leaves GroupId and Rns null instead of throwing.
            var socFundDocFlowAdapterData = supportObject as SocFundDocFlowAdapterData;
            
            // The department code is the fixed value PFR-001 for every record, and Knd is stored
            // as DocumentIdentificate. The new record starts unread, hidden, at progress version 1
            // and in Processing.
            var defaultFlow = new SocFundDocFlow
            {
                BoxName = docFlowsAdapterData.BoxName,
                DocFlowId = docFlowsAdapterData.DocFlowId,
                DocFlowName = docFlowsAdapterData.Description,
                DocFlowType = docFlowsAdapterData.DocFlowType.Value.Code,
                Filename = docFlowsAdapterData.FileName,
                Inn = docFlowsAdapterData.OrgInfo?.Inn,
                VersForm = docFlowsAdapterData.FormVersion,
                SendDate = docFlowsAdapterData.SendDate,
                DepartmentCode = "PFR-001",
                ReportingYear = docFlowsAdapterData.ReportingYear,
                ReportingRange = docFlowsAdapterData.ReportingRange,
                Progress = CreateDocFlowProgress(docFlowsAdapterData.DocFlowId, docFlowsAdapterData.DocFlowType),
                OrgName = docFlowsAdapterData.OrgInfo?.OrgName,
                Kpp = docFlowsAdapterData.OrgInfo?.Kpp,
                DocumentIdentificate = docFlowsAdapterData.Knd,
                IsRead = false,
                GroupId = socFundDocFlowAdapterData?.Group?.Value,
                IsVisible = false,
                ProgressVersion = 1.ToString(),
                DocFlowState = DocFlowState.Processing,
                Rns = socFundDocFlowAdapterData?.Rns
            };

            return defaultFlow;
        }
        
        /// <summary>
        /// Метод для создания документоного прогресса по документу.
        /// </summary>
        /// <param name="docFlow">Документ.</param>
        /// <param name="transactionType">Тип транзакции.</param>
        /// <param name="documentType">Тип документа.</param>
        /// <param name="docFlowState">Статус потока.</param>
        /// <returns>Документоный прогресс.</returns>
        protected override string BuildDocFlowProgress(SocFundDocFlow docFlow, TransactionType transactionType,
            DocumentType documentType, DocFlowState docFlowState)
        {
            // The progress object is rebuilt from the record's current Progress, changed in place
            // below and serialized back at the end.
            var progress = ProgressFactory.CreateProgress(docFlow.Progress);
            // A finished transaction or document, or a non-delivery notice, sets the flow-wide
            // state to the incoming docFlowState. For example, a finished transaction arriving
            // with state S moves both the progress common state and the record's DocFlowState to
            // S.
            if (transactionType.Finished || documentType.Finished || transactionType == ReportEfsTransactionType.NonDeliveryNotice)
            {
                progress.DocFlowCommonState = docFlowState;
                docFlow.DocFlowState = docFlowState;
            }
            else
            {
                // An unfinished transaction arriving after a non-delivery notice whose stored
                // state is no longer Processing reopens the flow. For example, a notice is
                // recorded with a non-Processing state, then an intermediate transaction arrives,
                // and the common and record states both return to Processing.
                if (transactionType != ReportEfsTransactionType.NonDeliveryNotice &&
                    progress.TransStates.Any(q =>
                        q.TransCode == ReportEfsTransactionType.NonDeliveryNotice.GetCode() &&
                        q.TransactionState != DocFlowState.Processing))
                {
                    progress.DocFlowCommonState = DocFlowState.Processing;
                    docFlow.DocFlowState = DocFlowState.Processing;
                }
            }

            // Every stored transaction entry with the incoming transaction's code takes the new
            // state, duplicates included; if none matches, only the common state above may have
            // changed.
            foreach (var state in progress.TransStates.Where(q => q.TransCode == transactionType.Value.Code))
            {
                state.TransactionState = docFlowState;
            }

            // The returned JSON is the new progress; the record's DocFlowState has already been
            // updated above as a side effect.
            return JsonSerializerHelper.JsonSerialize(progress, true);
        }
    }
}
