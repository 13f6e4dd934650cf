/*
 * Generic base that adds comment and transaction collections to DocFlowBase. TTransInfo must be a
 * TransInfoBase over TDocFlow, so each transaction's DocFlow navigation has the concrete
 * department type.
 */
using Db.Interfaces.Entities.MainDb.Comments;
using System.Collections.Generic;

namespace Db.Interfaces.Entities.MainDb.DocFlows
{
    public abstract class DocFlowDepartmentBase<TDocFlow, TComment, TTransInfo> : DocFlowBase
        where TDocFlow : DocFlowBase
        where TComment : CommentBase
        where TTransInfo : TransInfoBase<TDocFlow>
    {
        public virtual ICollection<TComment> Comments { get; set; }

        public virtual ICollection<TTransInfo> TransInfos { get; set; }
    }
}
