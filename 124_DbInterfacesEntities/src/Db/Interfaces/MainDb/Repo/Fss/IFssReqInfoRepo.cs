using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.FssRequirements;

namespace Db.Interfaces.MainDb.Repo.Fss
{
    /// <summary>
    /// Документы, запрошенные требованием ФСС
    /// </summary>
    public interface IFssReqInfoRepo : IRepositoryBase<FssRequirementsInfo>
    {
    }
}
