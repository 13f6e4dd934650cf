/*
 * Binds DocFlowsRepo to FssDocFlow, giving lookup by Id over fss_doc_flows; it declares nothing
 * else.
 */
using Db.Common.Repo.MainDb.Base;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Fss
{
    public class FssDocFlowsRepo<TContext> : DocFlowsRepo<TContext, FssDocFlow> where TContext : DbContext
    {
        public FssDocFlowsRepo(TContext context) : base(context)
        {
        }
    }
}
