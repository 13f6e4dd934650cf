/*
 * Repository for the documents table, keyed by Cid; it adds nothing to the RepositoryBase members.
 */
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.MainDb.Repo.Common;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Common
{
    public class DocumentsRepo<TContext> : RepositoryBase<TContext, Documents>, IDocumentsRepo where TContext : DbContext
    {
        public DocumentsRepo(TContext context) : base(context)
        {
        }
    }
}
