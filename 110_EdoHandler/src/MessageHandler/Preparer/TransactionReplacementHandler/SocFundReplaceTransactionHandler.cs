/*
 * Binds the generic replacement handler to the social-fund doc-flow and transaction-info entities,
 * passing its repositories and logger straight through to the base.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Preparer.TransactionReplacementHandler
{
    internal class SocFundReplaceTransactionHandler : ReplaceTransactionHandlerBase<SocFundDocFlow, SocFundTransInfo>
    {
        public SocFundReplaceTransactionHandler(ITransactionsRepo<SocFundDocFlow, SocFundTransInfo> transactionsRepo,
            IEmailsRepo emailsRepo, IEmailFilesRepo emailFilesRepo, ILogger<SocFundReplaceTransactionHandler> logger)
        : base(transactionsRepo, emailsRepo, emailFilesRepo, logger)
        {
        }

        /// <summary>
        /// Reports Pfr, the same department the generator factory maps to
        /// SocFundDbTransInfoGenerator.
        /// </summary>
        public override DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Pfr;
    }
}
