using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.FssRequirements;

namespace Db.Interfaces.MainDb.Repo.Fss
{
    /// <summary>
    /// Документы ответа на требование ФСС
    /// </summary>
    public interface IFssReqAnswerInfoRepo : IRepositoryBase<FssReqAnswerInfo>
    {
    }
}
