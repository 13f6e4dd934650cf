/*
 * Binds RpnDocFlow to the shared DocFlowsRepo over any EF Core context and adds no members of its
 * own.
 */
using Db.Common.Repo.MainDb.Base;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Rpn
{
    public class RpnDocFlowsRepo<TContext> : DocFlowsRepo<TContext, RpnDocFlow> where TContext : DbContext
    {
        public RpnDocFlowsRepo(TContext context) : base(context)
        {
        }
    }
}
