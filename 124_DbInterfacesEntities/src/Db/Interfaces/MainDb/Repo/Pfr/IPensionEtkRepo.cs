using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Pfr;

namespace Db.Interfaces.MainDb.Repo.Pfr
{
    /// <summary>
    /// Регистрация ящиков в ЭТК ПФР
    /// </summary>
    public interface IPensionEtkRepo : IRepositoryBase<PensionEtk>
    {
    }
}
