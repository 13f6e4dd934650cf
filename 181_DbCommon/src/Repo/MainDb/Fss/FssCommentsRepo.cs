/*
 * Binds CommentsRepo to FssComment, so its delete methods work on fss_comments rows.
 */
using Db.Common.Repo.MainDb.Base;
using Db.Interfaces.Entities.MainDb.Comments;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Fss
{
    public class FssCommentsRepo<TContext> : CommentsRepo<TContext, FssComment> where TContext : DbContext
    {
        public FssCommentsRepo(TContext context) : base(context)
        {
        }
    }
}
