/*
 * Repository for org_certs, keyed by box, destination and thumbprint; it declares no members of
 * its own.
 */
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.MainDb.Repo.Common;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Common
{
    public class OrgCertRepo<TContext> : RepositoryBase<TContext, OrgCert>, IOrgCertRepo where TContext : DbContext
    {
        public OrgCertRepo(TContext context) : base(context)
        {
        }
    }
}
