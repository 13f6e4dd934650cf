/*
 * Plain RepositoryBase over Options, exposed as IOptionsRepo; every write saves the context at
 * once.
 */
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.PoADb.Repo;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.PoARepo
{
    public class OptionsRepo<TContext> : RepositoryBase<TContext, Options>, IOptionsRepo where TContext : DbContext
    {
        public OptionsRepo(TContext context) : base(context)
        {
        }
    }
}
