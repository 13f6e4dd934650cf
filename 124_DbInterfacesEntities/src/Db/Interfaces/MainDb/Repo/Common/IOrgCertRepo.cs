using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Common;

namespace Db.Interfaces.MainDb.Repo.Common
{
    /// <summary>
    /// Сертификаты органов по ящикам
    /// </summary>
    public interface IOrgCertRepo : IRepositoryBase<OrgCert>
    {
    }
}
