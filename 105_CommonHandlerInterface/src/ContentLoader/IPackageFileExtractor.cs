using System.Threading.Tasks;

namespace CommonHandler.Interface.ContentLoader
{
    /// <summary>
    ///     Загрузчик и распаковщик пакетов СЭД
    /// </summary>
    public interface IPackageFileExtractor
    {
        /// <summary>
        ///     Загружает ZIP-пакет СЭД и разворачивает его по умолчанию в папку обработки
        /// </summary>
        /// <param name="messageId">Id сообщения</param>
        /// <returns>путь к папке с распаковкой пакета</returns>
        Task<string> ExtractPackage(string messageId);

        /// <summary>
        ///     Загружает ZIP-пакет СЭД и разворачивает его по указанному пути
        /// </summary>
        /// <param name="messageId">Id сообщения</param>
        /// <param name="pathToFolder">Путь к папке, куда загрузится сообщение</param>
        /// <returns>путь к папке с распаковкой пакета</returns>
        Task<string> ExtractPackage(string messageId, string pathToFolder);
    }
}
