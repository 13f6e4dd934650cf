/*
 * Binds DocFlowsRepo to CyrovelDocFlow, giving lookup by Id over cyrovel_doc_flows with no further
 * members.
 */
using Db.Common.Repo.MainDb.Base;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Cyrovel
{
    public class CyrovelDocFlowsRepo<TContext> : DocFlowsRepo<TContext, CyrovelDocFlow> where TContext : DbContext
    {
        public CyrovelDocFlowsRepo(TContext context) : base(context)
        {
        }
    }
}
