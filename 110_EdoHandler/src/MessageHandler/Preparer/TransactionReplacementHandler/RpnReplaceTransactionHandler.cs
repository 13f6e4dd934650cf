/*
 * Binds the generic replacement handler to the Rpn doc-flow and transaction-info entities, passing
 * the repositories and logger straight to the base, and reports Rpn as its department.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Preparer.TransactionReplacementHandler
{
    internal class RpnReplaceTransactionHandler : ReplaceTransactionHandlerBase<RpnDocFlow, RpnTransInfo>
    {
        public RpnReplaceTransactionHandler(ITransactionsRepo<RpnDocFlow, RpnTransInfo> transactionsRepo,
            IEmailsRepo emailsRepo, IEmailFilesRepo emailFilesRepo, ILogger<RpnReplaceTransactionHandler> logger)
            : base(transactionsRepo, emailsRepo, emailFilesRepo, logger)
        {
        }

        /// <summary>
        /// The only member this class overrides.
        /// </summary>
        public override DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Rpn;
    }
}
