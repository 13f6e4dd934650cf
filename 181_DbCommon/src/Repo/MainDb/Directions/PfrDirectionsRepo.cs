/*
 * Repository for directions_pfr, whose int key comes from the Id declared by name in Direction; it
 * adds no members.
 */
using Db.Interfaces.Entities.MainDb.Directions;
using Db.Interfaces.MainDb.Repo.Directions;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Directions
{
    public class PfrDirectionsRepo<TContext> : RepositoryBase<TContext, PfrDirections>, IDirectionsPfrRepo where TContext : DbContext
    {
        public PfrDirectionsRepo(TContext context) : base(context)
        {
        }
    }
}
