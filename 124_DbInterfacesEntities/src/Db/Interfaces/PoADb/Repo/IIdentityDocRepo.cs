using Db.Interfaces.Common;
using Db.Interfaces.Entities.DoverDb;

namespace Db.Interfaces.PoADb.Repo
{
    /// <summary>
    /// Документы, удостоверяющие личность
    /// </summary>
    public interface IIdentityDocRepo : IRepositoryBase<IdentityDoc>
    {
    }
}
