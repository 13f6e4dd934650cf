/*
 * Rpn doc flow over DocFlowDepartmentBase that adds only a Knd string.
 */
using Db.Interfaces.Entities.MainDb.Comments;

namespace Db.Interfaces.Entities.MainDb.DocFlows.Rpn
{
    public class RpnDocFlow: DocFlowDepartmentBase<RpnDocFlow, RpnComment, RpnTransInfo>
    {
        public string Knd { get; set; }
    }
}
