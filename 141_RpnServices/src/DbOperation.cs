/*
 * Binds the generic database operations to the RPN document-flow repository.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Db.Interfaces.MainDb.Base;
using Services.Shared;

namespace Rpn.Services
{
    public class DbOperation : DbOperationBase<RpnDocFlow>
    {
        public DbOperation(IDocFlowsRepo<RpnDocFlow> rpnDocFlowsRepo) 
            : base(rpnDocFlowsRepo)
        {
        }
    }
}
