/*
 * Declares a generic repository contract for CommentBase-derived entities, adding synchronous
 * deletes by single id and by doc flow id.
 */
using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Comments;

namespace Db.Interfaces.MainDb.Base
{
    /// <summary>
    /// Заметки к документооборотам направления
    /// </summary>
    public interface ICommentsRepo<TComment> : IRepositoryBase<TComment>
        where TComment : CommentBase
    {
        void DeleteNoteById(long id);

        void DeleteNotesByDocFlowId(long idDocFlow);
    }
}
