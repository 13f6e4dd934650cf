using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.FssRequirements;

namespace Db.Interfaces.MainDb.Repo.Fss
{
    /// <summary>
    /// Результаты приема ответа на требование ФСС
    /// </summary>
    public interface IFssReqAnswerResultInfoRepo : IRepositoryBase<FssReqAnswerResultInfo>
    {
    }
}
