/*
 * Parent transaction finder for the Rpn department, working over RpnDocFlow and RpnTransInfo; its
 * lookup logic is inherited from BaseParentTransactionFinder.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Preparer.Container.ContainerHandler
{
    internal class RpnParentTransactionFinder : BaseParentTransactionFinder<RpnDocFlow, RpnTransInfo>
    {
        public RpnParentTransactionFinder(ITransactionsRepo<RpnDocFlow, RpnTransInfo> transactionRepo, IEmailsRepo emailsRepo) : base(transactionRepo, emailsRepo)
        {
        }

        /// <summary>
        /// The factory key; the factory hands this finder out only for Rpn containers.
        /// </summary>
        public override DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Rpn;
    }
}
