/*
 * Repository for the old fss table, keyed by Cid with its hand-named columns; it adds no members.
 */
using Db.Interfaces.Entities.MainDb.Fss;
using Db.Interfaces.MainDb.Repo.Fss;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Fss
{
    public class FssTableRepo<TContext> : RepositoryBase<TContext, FssTable>, IFssTableRepo where TContext : DbContext
    {
        public FssTableRepo(TContext context) : base(context)
        {
        }
    }
}
