using Db.Interfaces.Common;
using Db.Interfaces.Entities.DoverDb;

namespace Db.Interfaces.PoADb.Repo
{
    /// <summary>
    /// Адреса
    /// </summary>
    public interface IAddressRepo : IRepositoryBase<Address>
    {
    }
}
