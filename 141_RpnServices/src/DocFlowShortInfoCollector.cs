/*
 * Specializes the shared short-info collector for RPN document flows. The base class does the
 * collection using the message preparer, the repositories and the factories, all passed through
 * unchanged. This class supplies the department, the error document-flow type and the full set of
 * RPN groups.
 */
using System.Collections.Generic;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Microsoft.Extensions.Logging;
using Services.Shared;
using Services.Shared.Interfaces;
using Services.Shared.Models;
using Db.Interfaces.MainDb.Base;
using Common.ProgressEdo.Interfaces;
using EdoHandler.Regulations.Enums.Departments.RPN;
using ZalneTro.Departments;
using ZalneTro.Departments.RPN.DocFlow;

namespace Rpn.Services
{
    public class DocFlowShortInfoCollector : DocFlowShortInfoCollectorBase<RpnDocFlow, RpnTransInfo, RpnGroups, DocFlowShortInfo>
    {
        public DocFlowShortInfoCollector(
            ILogger<DocFlowShortInfoCollector> logger,
            IMessagePreparer messagePreparer,
            ITransactionsRepo<RpnDocFlow, RpnTransInfo> transactionsRepo,
            IDocFlowsRepo<RpnDocFlow> docFlowsRepo,
            ITransactionOrderFactory transactionOrderFactory,
            IProgressFactory progressFactory)
            : base(logger, messagePreparer, transactionsRepo, docFlowsRepo, transactionOrderFactory, progressFactory)
        {
        }

        /// <summary>
        /// Unlike the other overrides, this is an auto-property whose value is set once at
        /// construction.
        /// </summary>
        protected override DepartmentType DepartmentType { get; } = DepartmentType.Rpn;
        protected override DocFlowType ErrorDocFlowType => DocFlowType.ErrorMessage;
        
        /// <summary>
        /// Returns every defined RpnGroups item, so the base class can cover all groups, not a
        /// filtered subset.
        /// </summary>
        protected override List<RpnGroups> GetGroupsItems()
        {
            return RpnGroups.GetAllItems();
        }
    }
}
