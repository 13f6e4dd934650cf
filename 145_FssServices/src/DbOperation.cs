/*
 * Binds the shared database-operations base to FSS document flows using the FSS flows repository.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.MainDb.Base;
using Services.Shared;

namespace Fss.Services
{
    public class DbOperation : DbOperationBase<FssDocFlow>
    {
        public DbOperation(IDocFlowsRepo<FssDocFlow> fssDocFlowsRepo)
            : base(fssDocFlowsRepo)
        {
        }
    }
}
