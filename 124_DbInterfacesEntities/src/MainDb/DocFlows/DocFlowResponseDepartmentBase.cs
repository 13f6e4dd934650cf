/*
 * Adds two collections of one response type, Requests and Responses, to DocFlowDepartmentBase.
 * FssDocFlow uses it with FssResponse.
 */
using Db.Interfaces.Entities.MainDb.Comments;
using System.Collections.Generic;

namespace Db.Interfaces.Entities.MainDb.DocFlows
{
    public abstract class DocFlowResponseDepartmentBase<TDocFlow, TComment, TTransInfo, TDocFlowResponse> : DocFlowDepartmentBase<TDocFlow, TComment, TTransInfo>
        where TDocFlow : DocFlowBase
        where TComment : CommentBase
        where TTransInfo : TransInfoBase<TDocFlow>
        where TDocFlowResponse : DocFlowResponseBase
    {
        /// <summary>
        /// Both collections hold TDocFlowResponse. FssResponse has the two navigations DocFlow and
        /// ResponseDocFlow, one for each side of a request and response.
        /// </summary>
        public virtual ICollection<TDocFlowResponse> Requests { get; set; }

        public virtual ICollection<TDocFlowResponse> Responses { get; set; }
    }
}
