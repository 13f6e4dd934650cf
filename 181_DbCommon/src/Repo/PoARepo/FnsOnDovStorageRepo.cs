/*
 * Removes every file row linked to one electronic power of attorney and reports how many rows were
 * removed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.PoADb.Repo;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.PoARepo
{
    public class FnsOnDovStorageRepo<TContext> : RepositoryBase<TContext, FnsOnDovStorage>, IFnsOnDovStorageRepo where TContext : DbContext
    {
        public FnsOnDovStorageRepo(TContext context) : base(context)
        {
        }

        /// <summary>
        /// Удаляет файлы электронной доверенности, возвращает число удалённых строк
        /// </summary>
        public async Task<int> DeleteIfPoAIdEquals(Guid electronPoAId)
        {
            // The rows are loaded first so they can be counted and removed as entities; when
            // nothing matches, the list is empty.
            var files = await DbSet.Where(q => q.IdElectron == electronPoAId).ToListAsync();
            DbSet.RemoveRange(files);
            await Context.SaveChangesAsync();
            // This is 0 when nothing matched, even though a save still ran.
            return files.Count;
        }
    }
}
