/*
 * Repository for FSS requirement rows in fss_req_info; it adds nothing to the inherited members.
 */
using Db.Interfaces.Entities.MainDb.FssRequirements;
using Db.Interfaces.MainDb.Repo.Fss;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Fss
{
    public class FssReqInfoRepo<TContext> : RepositoryBase<TContext, FssRequirementsInfo>, IFssReqInfoRepo where TContext : DbContext
    {
        public FssReqInfoRepo(TContext context) : base(context)
        {
        }
    }
}
