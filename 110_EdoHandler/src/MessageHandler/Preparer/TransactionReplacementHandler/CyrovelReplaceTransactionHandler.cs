using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Preparer.TransactionReplacementHandler
{
    /// <summary>
    /// Binds the shared replacement logic to the Cyrovel doc-flow entities and reports Cyrovel as
    /// its department. No behaviour of the base class is overridden.
    /// </summary>
    internal class CyrovelReplaceTransactionHandler : ReplaceTransactionHandlerBase<CyrovelDocFlow, CyrovelTransInfo>
    {
        public CyrovelReplaceTransactionHandler(ITransactionsRepo<CyrovelDocFlow, CyrovelTransInfo> transactionsRepo,
            IEmailsRepo emailsRepo, IEmailFilesRepo emailFilesRepo, ILogger<CyrovelReplaceTransactionHandler> logger)
            : base(transactionsRepo, emailsRepo, emailFilesRepo, logger)
        {
        }

        public override DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Cyrovel;
    }
}
