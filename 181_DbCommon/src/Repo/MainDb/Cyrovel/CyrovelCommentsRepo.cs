/*
 * Binds CommentsRepo to CyrovelComment, so its deletes act on cyrovel_comments rows through the
 * context it is given.
 */
using Db.Common.Repo.MainDb.Base;
using Db.Interfaces.Entities.MainDb.Comments;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Cyrovel
{
    public class CyrovelCommentsRepo<TContext> : CommentsRepo<TContext, CyrovelComment> where TContext : DbContext
    {
        public CyrovelCommentsRepo(TContext context) : base(context)
        {
        }
    }
}
