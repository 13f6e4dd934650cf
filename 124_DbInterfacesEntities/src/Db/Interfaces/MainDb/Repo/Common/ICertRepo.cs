/*
 * Declares the repository contract for Cert entities, adding asynchronous existence and content
 * lookups keyed by thumbprint.
 */
using System.Threading.Tasks;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Common;

namespace Db.Interfaces.MainDb.Repo.Common
{
    /// <summary>
    /// Сертификаты
    /// </summary>
    public interface ICertRepo : IRepositoryBase<Cert>
    {
        Task<bool> CertExistByThumb(string thumb);

        Task<byte[]> FindContentByThumb(string thumb);
    }
}
