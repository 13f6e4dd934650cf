/*
 * Queries FNS direction rows by box and IFNS code, and each method builds one query over the
 * context's set. The code listing skips null and empty codes but keeps duplicates. The box filter
 * turns its list into an IN condition and returns each matching box once; an empty list gives an
 * empty result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.Directions;
using Db.Interfaces.MainDb.Repo.Directions;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Directions
{
    public class FnsDirectionsRepo<TContext> : RepositoryBase<TContext, FnsDirection>, IDirectionsFnsRepo where TContext : DbContext
    {
        public FnsDirectionsRepo(TContext context) : base(context)
        {
        }

        /// <summary>
        /// Returns true when any row matches both the box and the code.
        /// </summary>
        public Task<bool> DirectionExistForBox(string boxName, string codeIFns) =>
            DbSet.AnyAsync(q => q.BoxName == boxName && q.CodeIFns == codeIFns);

        /// <summary>
        /// Коды ИФНС направлений ящика
        /// </summary>
        public Task<List<string>> GetAllIFnsDirectionCodeExcludePfs(string boxName) =>
            DbSet.Where(q => q.BoxName == boxName && q.CodeIFns != null && q.CodeIFns != "").Select(q => q.CodeIFns).ToListAsync();

        /// <summary>
        /// Ящики из переданных, у которых есть направление ФНС
        /// </summary>
        public Task<List<string>> SelectBoxesWhere(List<string> boxNames) =>
            DbSet.Where(q => boxNames.Contains(q.BoxName)).Select(q => q.BoxName).Distinct().ToListAsync();
    }
}
