using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Fss;

namespace Db.Interfaces.MainDb.Repo.Fss
{
    /// <summary>
    /// Больничные листы ФСС
    /// </summary>
    public interface IFssLnRepo : IRepositoryBase<FssLn>
    {
    }
}
