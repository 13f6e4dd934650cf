/*
 * Parent transaction finder over SocFundDocFlow and SocFundTransInfo; all of its lookup logic is
 * inherited from BaseParentTransactionFinder.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Preparer.Container.ContainerHandler
{
    internal class SocFundParentTransactionFinder : BaseParentTransactionFinder<SocFundDocFlow, SocFundTransInfo>
    {
        public SocFundParentTransactionFinder(ITransactionsRepo<SocFundDocFlow, SocFundTransInfo> transactionRepo, IEmailsRepo emailsRepo) : base(transactionRepo, emailsRepo)
        {
        }

        /// <summary>
        /// Registered under the Pfr department rather than one named SocFund, so containers whose
        /// department is Pfr get this finder from the factory.
        /// </summary>
        public override DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Pfr;
    }
}
