/*
 * Repository for a department's comment rows. Both delete methods load the matching rows with
 * ToList and pass them to the inherited DeleteRange. An id with no rows gives an empty list.
 */
using System.Linq;
using Db.Interfaces.Entities.MainDb.Comments;
using Db.Interfaces.MainDb.Base;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Base
{
    /// <summary>
    /// Заметки к документооборотам направления
    /// </summary>
    public class CommentsRepo<TContext, TComment> : RepositoryBase<TContext, TComment>, ICommentsRepo<TComment>
        where TContext : DbContext
        where TComment : CommentBase
    {
        public CommentsRepo(TContext context) : base(context)
        {
        }

        public void DeleteNoteById(long id) => DeleteRange(DbSet.Where(q => q.Id == id).ToList());

        public void DeleteNotesByDocFlowId(long idDocFlow) => DeleteRange(DbSet.Where(q => q.IdDocFlow == idDocFlow).ToList());
    }
}
