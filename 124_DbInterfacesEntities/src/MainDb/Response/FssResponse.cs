/*
 * Fss response row over DocFlowResponseBase with two FssDocFlow navigations. DocFlow uses the
 * inherited IdDocFlow, and ResponseDocFlow uses the nullable IdResponseDocFlow.
 */
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;

namespace Db.Interfaces.Entities.MainDb.Response
{
    public class FssResponse : DocFlowResponseBase
    {
        public FssDocFlow DocFlow { get; set; }

        public FssDocFlow ResponseDocFlow { get; set; }

        public string ReqUuid { get; set; }

        public long? IdResponseDocFlow { get; set; }

        //-> response.docflowid
        public string ResponseDocFlowId { get; set; }

        /// <summary>
        /// A string here, while FssRequirementsInfo.IdRequirement is a long.
        /// </summary>
        public string IdRequirement { get; set; }
    }
}
