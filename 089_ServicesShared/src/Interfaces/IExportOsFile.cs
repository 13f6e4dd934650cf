using System.Threading.Tasks;

namespace Services.Shared.Interfaces
{
    /// <summary>
    /// Сохранение документа, подготовленного в онлайн спринтере, в файл
    /// </summary>
    public interface IExportOsFile
    {
        /// <returns>Путь к сохранённому файлу</returns>
        Task<string> SaveInFileAsync(string boxName, string id, string resultFolder = null);
    }
}
