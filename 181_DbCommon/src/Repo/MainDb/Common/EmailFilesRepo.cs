/*
 * Repository for email_files rows, keyed by email id and file name; it adds no members.
 */
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.MainDb.Repo.Common;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Common
{
    public class EmailFilesRepo<TContext> : RepositoryBase<TContext, EmailFile>, IEmailFilesRepo where TContext : DbContext
    {
        public EmailFilesRepo(TContext context) : base(context)
        {
        }
    }
}
