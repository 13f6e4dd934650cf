using System.IO;
using System.Threading.Tasks;

namespace CommonHandler.Interface.ContentLoader
{
    /// <summary>
    ///     Загрузка сертификатов
    /// </summary>
    public interface ICertLoader
    {
        /// <summary>
        ///     Получить сертификат из БД
        /// </summary>
        /// <param name="id"> Id сертификата</param>
        /// <returns> Поток, содержащий сертификат</returns>
        Task<Stream> LoadCertFromDb(string id);

        /// <summary>
        ///     Получить поток с сертификатом из БД
        /// </summary>
        /// <param name="id">идентификатор сертификата в БД</param>
        /// <param name="contentResult">Поток для сертификата</param>
        Task LoadCertFromDb(string id, Stream contentResult);
    }
}
