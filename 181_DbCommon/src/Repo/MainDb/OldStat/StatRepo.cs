/*
 * Repository for the old stat table, keyed by DocFlowId, with no members beyond the inherited
 * ones.
 */
using Db.Interfaces.Entities.MainDb.OldStat;
using Db.Interfaces.MainDb.Repo.OldStat;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.OldStat
{
    public class StatRepo<TContext> : RepositoryBase<TContext, Stat>, IStatRepo where TContext : DbContext
    {
        public StatRepo(TContext context) : base(context)
        {
        }
    }
}
