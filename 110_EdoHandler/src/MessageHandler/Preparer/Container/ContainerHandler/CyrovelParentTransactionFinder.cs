using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Preparer.Container.ContainerHandler
{
    /// <summary>
    /// Parent transaction lookup for the Cyrovel department, over Cyrovel transactions; keyed under
    /// Cyrovel in the finder factory.
    /// </summary>
    internal class CyrovelParentTransactionFinder : BaseParentTransactionFinder<CyrovelDocFlow, CyrovelTransInfo>
    {
        public CyrovelParentTransactionFinder(ITransactionsRepo<CyrovelDocFlow, CyrovelTransInfo> transactionRepo, IEmailsRepo emailsRepo) : base(transactionRepo, emailsRepo)
        {
        }

        public override DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Cyrovel;
    }
}
