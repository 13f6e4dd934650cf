/*
 * Binds RpnComment to the shared CommentsRepo over any EF Core context and adds no members of its
 * own.
 */
using Db.Common.Repo.MainDb.Base;
using Db.Interfaces.Entities.MainDb.Comments;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Rpn
{
    public class RpnCommentsRepo<TContext> : CommentsRepo<TContext, RpnComment> where TContext : DbContext
    {
        public RpnCommentsRepo(TContext context) : base(context)
        {
        }
    }
}
