using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Directions;

namespace Db.Interfaces.MainDb.Repo.Directions
{
    /// <summary>
    /// Направления ПФР
    /// </summary>
    public interface IDirectionsPfrRepo : IRepositoryBase<PfrDirections>
    {
    }
}
