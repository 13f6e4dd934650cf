/*
 * Repository for the old rpn table, keyed by DocFlowId; the entity type is named by its full
 * namespace.
 */
using Db.Interfaces.MainDb.Repo.OldRpn;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.OldRpn
{
    public class RpnRepo<TContext> : RepositoryBase<TContext, Db.Interfaces.Entities.MainDb.OldRpn.Rpn>, IRpnRepo where TContext : DbContext
    {
        public RpnRepo(TContext context) : base(context)
        {
        }
    }
}
