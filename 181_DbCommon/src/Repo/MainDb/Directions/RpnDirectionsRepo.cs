/*
 * Repository for directions_rpn rows; like the other direction repositories, it relies only on
 * inherited RepositoryBase members.
 */
using Db.Interfaces.Entities.MainDb.Directions;
using Db.Interfaces.MainDb.Repo.Directions;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Directions
{
    public class RpnDirectionsRepo<TContext> : RepositoryBase<TContext, RpnDirection>, IDirectionsRpnRepo where TContext : DbContext
    {
        public RpnDirectionsRepo(TContext context) : base(context)
        {
        }
    }
}
