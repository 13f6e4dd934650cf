/*
 * Repository for private_certs, where one box can hold the same thumbprint under several settings
 * types.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.MainDb.Repo.Common;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Common
{
    public class PrivateCertsRepo<TContext> : RepositoryBase<TContext, PrivateCert>, IPrivateCertsRepo where TContext : DbContext
    {
        public PrivateCertsRepo(TContext context) : base(context)
        {
        }

        /// <summary>
        /// Distinct collapses those repeats, so each thumbprint appears once; an unknown box gives
        /// an empty list.
        /// </summary>
        public Task<List<string>> GetPersonalCertThumbsFromBox(string boxName) =>
            DbSet.Where(q => q.BoxName == boxName).Select(q => q.CertThumb).Distinct().ToListAsync();
    }
}
