/*
 * Ties the shared transaction adapter base to Rpn doc flows: the constructor forwards the Rpn
 * doc-flow and transaction repositories to the base, and the department override reports Rpn; all
 * other behavior is inherited.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Db.Interfaces.MainDb.Base;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Departments;
using DepartmentType = ZalneTro.Abstractions.Abstract.DepartmentType;

namespace EdoHandler.Regulations.Handlers.DbTransactionAdapter
{
    public class DbTransactionAdapterRpn : DbTransactionAdapterBase<RpnDocFlow, RpnTransInfo>
    {
        public DbTransactionAdapterRpn(IDocFlowsRepo<RpnDocFlow> rpnDocFlowsRepo,
            ITransactionsRepo<RpnDocFlow, RpnTransInfo> rpnTransactionsRepo)
            : base(rpnDocFlowsRepo, rpnTransactionsRepo)
        {
        }

        public override DepartmentType SupportDepartmentType => DepartmentType.Rpn;
    }
}
