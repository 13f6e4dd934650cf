/*
 * Comment belonging to a SocFundDocFlow, with a navigation to that parent.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;

namespace Db.Interfaces.Entities.MainDb.Comments
{
    public class SocFundComment : CommentBase
    {
        public SocFundDocFlow DocFlow { get; set; }
    }
}
