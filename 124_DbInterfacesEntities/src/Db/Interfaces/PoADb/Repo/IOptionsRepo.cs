using Db.Interfaces.Common;
using Db.Interfaces.Entities.DoverDb;

namespace Db.Interfaces.PoADb.Repo
{
    /// <summary>
    /// Настройки модуля доверенностей
    /// </summary>
    public interface IOptionsRepo : IRepositoryBase<Options>
    {
    }
}
