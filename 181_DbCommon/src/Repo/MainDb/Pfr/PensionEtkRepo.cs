/*
 * Repository for pension_etk rows, keyed by BoxName and RegNo; it declares no members.
 */
using Db.Interfaces.Entities.MainDb.Pfr;
using Db.Interfaces.MainDb.Repo.Pfr;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Pfr
{
    public class PensionEtkRepo<TContext> : RepositoryBase<TContext, PensionEtk>, IPensionEtkRepo where TContext : DbContext
    {
        public PensionEtkRepo(TContext context) : base(context)
        {
        }
    }
}
