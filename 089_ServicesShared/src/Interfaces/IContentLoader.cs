using System.Threading.Tasks;
using Services.Shared.Models;

namespace Services.Shared.Interfaces
{
    /// <summary>
    /// Скачивание контента по ссылке, которую открывает страница
    /// </summary>
    public interface IContentLoader
    {
        Task<LoadContentInfo> LoadContent(string uri, string inputFileName);
    }
}
