/*
 * Repository for container_states rows, bound to any DbContext type, with no members beyond those
 * inherited from RepositoryBase.
 */
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.MainDb.Repo.Common;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Common
{
    public class ContainerStateRepo<TContext> : RepositoryBase<TContext, ContainerState>, IContainerStateRepo where TContext : DbContext
    {
        public ContainerStateRepo(TContext context) : base(context)
        {
        }
    }
}
