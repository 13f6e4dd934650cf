using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Directions;

namespace Db.Interfaces.MainDb.Repo.Directions
{
    /// <summary>
    /// Направления РПН
    /// </summary>
    public interface IDirectionsRpnRepo : IRepositoryBase<RpnDirection>
    {
    }
}
