/*
 * Reads FSS direction rows for one box. It returns the rows open at the current moment for a given
 * RNS, and the distinct non-empty subscriber certificate thumbprints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.Directions;
using Db.Interfaces.MainDb.Repo.Directions;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Directions
{
    public class FssDirectionsRepo<TContext> : RepositoryBase<TContext, FssDirection>, IDirectionsFssRepo where TContext : DbContext
    {
        public FssDirectionsRepo(TContext context) : base(context)
        {
        }

        /// <summary>
        /// Направления ящика по РНС, период которых включает текущий момент
        /// </summary>
        public Task<List<FssDirection>> GetActualDirections(string boxName, string rns)
        {
            // Local time is read once before the query, so every row is compared with the same
            // instant.
            var now = DateTime.Now;
            // Both bounds are inclusive, so a direction whose OpenTo equals now is still returned.
            return DbSet.Where(q => q.BoxName == boxName && q.Rns == rns && q.OpenFrom <= now && q.OpenTo >= now).ToListAsync();
        }

        /// <summary>
        /// Отпечатки сертификатов абонента во всех направлениях ящика
        /// </summary>
        public Task<List<string>> GetThumbprints(string boxName) =>
            DbSet.Where(q => q.BoxName == boxName && q.AbonentCertificateThumb != null && q.AbonentCertificateThumb != "")
                .Select(q => q.AbonentCertificateThumb).Distinct().ToListAsync();
    }
}
