using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Db.Interfaces.MainDb.Base;
using Services.Shared;

namespace Cyrovel.Services
{
    /// <summary>
    /// Cyrovel binding of DbOperationBase; adds no behaviour of its own.
    /// </summary>
    public class DbOperation : DbOperationBase<CyrovelDocFlow>
    {
        public DbOperation(IDocFlowsRepo<CyrovelDocFlow> rpnDocFlowsRepo) : base(rpnDocFlowsRepo)
        {
        }
    }
}
