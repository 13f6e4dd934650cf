/*
 * Binds SocFundComment to the shared CommentsRepo over any EF Core context and adds no members of
 * its own.
 */
using Db.Common.Repo.MainDb.Base;
using Db.Interfaces.Entities.MainDb.Comments;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.SocFund
{
    public class SocFundCommentsRepo<TContext> : CommentsRepo<TContext, SocFundComment> where TContext : DbContext
    {
        public SocFundCommentsRepo(TContext context) : base(context)
        {
        }
    }
}
