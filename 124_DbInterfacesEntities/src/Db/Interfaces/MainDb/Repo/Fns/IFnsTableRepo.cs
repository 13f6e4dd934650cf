using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Fns;

namespace Db.Interfaces.MainDb.Repo.Fns
{
    /// <summary>
    /// Старая таблица документооборотов ФНС
    /// </summary>
    public interface IFnsTableRepo : IRepositoryBase<FnsTable>
    {
    }
}
