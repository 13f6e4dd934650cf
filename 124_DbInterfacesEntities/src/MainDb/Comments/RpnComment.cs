/*
 * Comment belonging to an RpnDocFlow, with a navigation to that parent.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;

namespace Db.Interfaces.Entities.MainDb.Comments
{
    public class RpnComment : CommentBase
    {
        public RpnDocFlow DocFlow { get; set; }
    }
}
