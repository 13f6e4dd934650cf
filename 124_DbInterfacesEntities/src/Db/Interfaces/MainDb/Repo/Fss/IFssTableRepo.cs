using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Fss;

namespace Db.Interfaces.MainDb.Repo.Fss
{
    /// <summary>
    /// Старая таблица документооборотов ФСС
    /// </summary>
    public interface IFssTableRepo : IRepositoryBase<FssTable>
    {
    }
}
