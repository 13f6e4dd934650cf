/*
 * Parent transaction finder for the Fss department, working over FssDocFlow and FssTransInfo; all
 * of its lookup logic comes from BaseParentTransactionFinder.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Preparer.Container.ContainerHandler
{
    public class FssParentTransactionFinder : BaseParentTransactionFinder<FssDocFlow, FssTransInfo>
    {
        public FssParentTransactionFinder(ITransactionsRepo<FssDocFlow, FssTransInfo> transactionRepo, IEmailsRepo emailsRepo) : base(transactionRepo, emailsRepo)
        {
        }

        /// <summary>
        /// The key under which ParentTransactionFinderFactory stores this finder.
        /// </summary>
        public override DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Fss;
    }
}
