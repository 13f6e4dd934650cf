using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.OldStat;

namespace Db.Interfaces.MainDb.Repo.OldStat
{
    /// <summary>
    /// Старая таблица документооборотов статистики
    /// </summary>
    public interface IStatRepo : IRepositoryBase<Stat>
    {
    }
}
