using System.Collections.Generic;
using EdoHandler.Regulations.Enums.Departments.CYROVEL;
using Microsoft.Extensions.Logging;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Db.Interfaces.MainDb.Base;
using Common.ProgressEdo.Interfaces;
using Services.Shared;
using Services.Shared.Interfaces;
using Services.Shared.Models;
using ZalneTro.Departments;
using ZalneTro.Departments.CYROVEL.DocFlow;

namespace Cyrovel.Services
{
    /// <summary>
    /// Cyrovel binding of the shared status summary, naming the department, error type and groups.
    /// </summary>
    public class DocFlowShortInfoCollector : DocFlowShortInfoCollectorBase<CyrovelDocFlow, CyrovelTransInfo, CyrovelGroups, DocFlowShortInfo>
    {
        public DocFlowShortInfoCollector(ILogger<DocFlowShortInfoCollector> logger,
            IMessagePreparer messagePreparer,
            ITransactionsRepo<CyrovelDocFlow, CyrovelTransInfo> transactionsRepo,
            IDocFlowsRepo<CyrovelDocFlow> docFlowsRepo,
            ITransactionOrderFactory transactionOrderFactory,
            IProgressFactory progressFactory) : base(logger,
            messagePreparer, transactionsRepo, docFlowsRepo, transactionOrderFactory, progressFactory)
        {
        }

        #region Поддержка

        /// <summary>
        /// Differs from the "cyrovel" DepartmentName in ContentPreFetcher; each base uses its own
        /// value.
        /// </summary>
        protected override string DepartmentName => "ТОГС";
        protected override DepartmentType DepartmentType => DepartmentType.Cyrovel;

        /// <summary>
        /// Doc flows of this type are treated by the base as errors.
        /// </summary>
        protected override DocFlowType ErrorDocFlowType => DocFlowType.PacketProcessingError;

        /// <summary>
        /// Every CyrovelGroups item is returned, so a newly defined group is included without a
        /// change here.
        /// </summary>
        protected override List<CyrovelGroups> GetGroupsItems()=>ZalneTro.Abstractions.Abstract.BaseEnum<CyrovelGroups, int>.GetAllItems();

        #endregion
    }
}
