using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Common;

namespace Db.Interfaces.MainDb.Repo.Common
{
    /// <summary>
    /// Содержимое писем
    /// </summary>
    public interface IEmailFilesRepo : IRepositoryBase<EmailFile>
    {
    }
}
