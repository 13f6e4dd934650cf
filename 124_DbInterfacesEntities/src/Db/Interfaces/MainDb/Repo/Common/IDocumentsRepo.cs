using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Common;

namespace Db.Interfaces.MainDb.Repo.Common
{
    /// <summary>
    /// Документы
    /// </summary>
    public interface IDocumentsRepo : IRepositoryBase<Documents>
    {
    }
}
