/*
 * Repository for a department's doc flows that adds lookup by Id. GetFirstOrDefaultById resolves
 * to null when no row has that id. The department repositories derive from it by binding TDocFlow.
 */
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.MainDb.Base;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Base
{
    /// <summary>
    /// Документообороты направления
    /// </summary>
    public class DocFlowsRepo<TContext, TDocFlow> : RepositoryBase<TContext, TDocFlow>, IDocFlowsRepo<TDocFlow>
        where TContext : DbContext
        where TDocFlow : DocFlowBase
    {
        public DocFlowsRepo(TContext context) : base(context)
        {
        }

        public Task<TDocFlow> GetFirstOrDefaultById(long id) => DbSet.FirstOrDefaultAsync(q => q.Id == id);
    }
}
