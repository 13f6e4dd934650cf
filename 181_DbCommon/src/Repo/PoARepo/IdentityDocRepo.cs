/*
 * Plain RepositoryBase over IdentityDoc, exposed as IIdentityDocRepo; every write saves the
 * context at once.
 */
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.PoADb.Repo;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.PoARepo
{
    public class IdentityDocRepo<TContext> : RepositoryBase<TContext, IdentityDoc>, IIdentityDocRepo where TContext : DbContext
    {
        public IdentityDocRepo(TContext context) : base(context)
        {
        }
    }
}
