/*
 * Plain RepositoryBase over SocFundChildren that also serves as IChildrenRepo<SocFundChildren>;
 * all its reads and writes come from RepositoryBase, and its writes save at once.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Db.Interfaces.MainDb.Base;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.SocFund
{
    public class SocFundChildrenRepo<TContext> : RepositoryBase<TContext, SocFundChildren>, IChildrenRepo<SocFundChildren> where TContext : DbContext
    {
        public SocFundChildrenRepo(TContext context) : base(context)
        {
        }
    }
}
