/*
 * Repository for fss_ln rows, keyed by MId; it has no members of its own.
 */
using Db.Interfaces.Entities.MainDb.Fss;
using Db.Interfaces.MainDb.Repo.Fss;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Fss
{
    public class FssLnRepo<TContext> : RepositoryBase<TContext, FssLn>, IFssLnRepo where TContext : DbContext
    {
        public FssLnRepo(TContext context) : base(context)
        {
        }
    }
}
