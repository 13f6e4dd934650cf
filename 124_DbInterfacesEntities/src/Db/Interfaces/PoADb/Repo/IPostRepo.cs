using Db.Interfaces.Common;
using Db.Interfaces.Entities.DoverDb;

namespace Db.Interfaces.PoADb.Repo
{
    /// <summary>
    /// Должности
    /// </summary>
    public interface IPostRepo : IRepositoryBase<Posts>
    {
    }
}
