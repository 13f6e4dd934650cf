/*
 * Binds the generic transaction replacement handler to FSS: it fixes the doc flow and transaction
 * entity types and passes the repositories and logger to ReplaceTransactionHandlerBase, from which
 * all other behaviour comes.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using Microsoft.Extensions.Logging;
using ZalneTro.Departments;

namespace EdoHandler.MessageHandler.Preparer.TransactionReplacementHandler
{
    internal class FssReplaceTransactionHandler : ReplaceTransactionHandlerBase<FssDocFlow, FssTransInfo>
    {
        public FssReplaceTransactionHandler(
            ITransactionsRepo<FssDocFlow, FssTransInfo> transactionsRepo,
            IEmailsRepo emailsRepo,
            IEmailFilesRepo emailFilesRepo,
            ILogger<FssReplaceTransactionHandler> logger) : base(
            transactionsRepo,
            emailsRepo,
            emailFilesRepo,
            logger)
        {
        }

        /// <summary>
        /// Reports FSS as the department this handler serves.
        /// </summary>
        public override ZalneTro.Abstractions.Abstract.DepartmentType SupportDepartmentType => DepartmentType.Fss;
    }
}
