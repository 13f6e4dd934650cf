/*
 * Repository for the old fns table, keyed by doc flow id and box name; it adds no members.
 */
using Db.Interfaces.Entities.MainDb.Fns;
using Db.Interfaces.MainDb.Repo.Fns;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Fns
{
    public class FnsTableRepo<TContext> : RepositoryBase<TContext, FnsTable>, IFnsTableRepo where TContext : DbContext
    {
        public FnsTableRepo(TContext context) : base(context)
        {
        }
    }
}
