/*
 * Comment belonging to an FssDocFlow, with a navigation to that parent.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;

namespace Db.Interfaces.Entities.MainDb.Comments
{
    public class FssComment : CommentBase
    {
        public FssDocFlow DocFlow { get; set; }
    }
}
