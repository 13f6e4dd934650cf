/*
 * Binds SocFundDocFlow to the shared DocFlowsRepo over any EF Core context and adds no members of
 * its own.
 */
using Db.Common.Repo.MainDb.Base;
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.SocFund
{
    public class SocFundDocFlowsRepo<TContext> : DocFlowsRepo<TContext, SocFundDocFlow> where TContext : DbContext
    {
        public SocFundDocFlowsRepo(TContext context) : base(context)
        {
        }
    }
}
