/*
 * Binds the generic transaction collector to the Rpn doc flow and transaction entity types,
 * passing every injected dependency to TransactionCollectorBase unchanged and supplying two
 * department-specific values through overrides.
 */
using Common.ProgressEdo.Interfaces;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Db.Interfaces.MainDb.Base;
using Microsoft.Extensions.Logging;
using Services.Shared;
using Services.Shared.Interfaces;
using ZalneTro.Departments;
using ZalneTro.Departments.RPN.DocFlow;

namespace Rpn.Services
{
    /// <summary>
    /// Rpn binding of the transaction collector: the department and its error-message flow type.
    /// </summary>
    public class TransactionCollector : TransactionCollectorBase<RpnDocFlow, RpnTransInfo>
    {
        /// <summary>
        /// The repository parameters are closed over RpnDocFlow and RpnTransInfo, matching the base
        /// class's type arguments.
        /// </summary>
        public TransactionCollector(ILogger<TransactionCollector> logger, IMessagePreparer messagePreparer,
            IDocFlowsRepo<RpnDocFlow> docFlowsRepo, ITransactionsRepo<RpnDocFlow, RpnTransInfo> transactionsRepo,
            ITransactionOrderFactory transactionOrderFactory, IProgressFactory progressFactory)
            : base(logger, messagePreparer, docFlowsRepo, transactionsRepo, transactionOrderFactory, progressFactory)
        {
        }

        /// <summary>
        /// Selects the Rpn department for the logic in the base class.
        /// </summary>
        protected override DepartmentType DepartmentType => DepartmentType.Rpn;
        /// <summary>
        /// The flow type the base class uses when it builds error messages.
        /// </summary>
        protected override DocFlowType ErrorDocFlowType => DocFlowType.ErrorMessage;
    }
}
