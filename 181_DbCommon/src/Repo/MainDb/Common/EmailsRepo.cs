/*
 * Repository for the emails table, bound to the given DbContext type; all its behavior comes from
 * RepositoryBase.
 */
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.MainDb.Repo.Common;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Common
{
    public class EmailsRepo<TContext> : RepositoryBase<TContext, Emails>, IEmailsRepo where TContext : DbContext
    {
        public EmailsRepo(TContext context) : base(context)
        {
        }
    }
}
