/*
 * Plain RepositoryBase over Posts, exposed as IPostRepo; every write saves the context at once.
 */
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.PoADb.Repo;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.PoARepo
{
    public class PostRepo<TContext> : RepositoryBase<TContext, Posts>, IPostRepo where TContext : DbContext
    {
        public PostRepo(TContext context) : base(context)
        {
        }
    }
}
