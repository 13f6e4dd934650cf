using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Common;

namespace Db.Interfaces.MainDb.Repo.Common
{
    /// <summary>
    /// Письма (транзакции) в хранилище
    /// </summary>
    public interface IEmailsRepo : IRepositoryBase<Emails>
    {
    }
}
