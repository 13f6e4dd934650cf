/*
 * Ties the shared doc-flow database operations to SocFund doc flows by handing the SocFund
 * doc-flow repository to DbOperationBase.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Db.Interfaces.MainDb.Base;
using Services.Shared;

namespace SocFund.Services
{
    /// <summary>
    /// Операции над документооборотами Соцфонда в БД
    /// </summary>
    public class DbOperation : DbOperationBase<SocFundDocFlow>
    {
        public DbOperation(IDocFlowsRepo<SocFundDocFlow> socFundDocFlowsRepo)
            : base(socFundDocFlowsRepo)
        {
        }
    }
}
