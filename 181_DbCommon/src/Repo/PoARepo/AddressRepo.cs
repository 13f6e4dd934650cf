/*
 * Plain RepositoryBase over Address, exposed as IAddressRepo; every write saves the context at
 * once.
 */
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.PoADb.Repo;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.PoARepo
{
    public class AddressRepo<TContext> : RepositoryBase<TContext, Address>, IAddressRepo where TContext : DbContext
    {
        public AddressRepo(TContext context) : base(context)
        {
        }
    }
}
