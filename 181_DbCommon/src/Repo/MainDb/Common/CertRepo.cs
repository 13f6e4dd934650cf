/*
 * Looks up certificates by thumbprint. The argument is lower-cased first, so a mixed-case
 * thumbprint still matches the lower-case key stored in certs.
 */
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.MainDb.Repo.Common;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Common
{
    /// <summary>
    /// Сертификаты; отпечаток хранится в нижнем регистре, поиск по нему - без учёта регистра
    /// </summary>
    public class CertRepo<TContext> : RepositoryBase<TContext, Cert>, ICertRepo where TContext : DbContext
    {
        public CertRepo(TContext context) : base(context)
        {
        }

        public Task<bool> CertExistByThumb(string thumb)
        {
            // A null thumbprint passes through as null instead of throwing here.
            var lowerThumb = thumb?.ToLower();
            return DbSet.AnyAsync(q => q.Thumb == lowerThumb);
        }

        public Task<byte[]> FindContentByThumb(string thumb)
        {
            var lowerThumb = thumb?.ToLower();
            // Resolves to null when no certificate matches.
            return DbSet.Where(q => q.Thumb == lowerThumb).Select(q => q.Content).FirstOrDefaultAsync();
        }
    }
}
