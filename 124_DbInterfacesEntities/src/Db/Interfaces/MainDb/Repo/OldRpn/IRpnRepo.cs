using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.OldRpn;

namespace Db.Interfaces.MainDb.Repo.OldRpn
{
    /// <summary>
    /// Старая таблица документооборотов РПН
    /// </summary>
    public interface IRpnRepo : IRepositoryBase<Rpn>
    {
    }
}
