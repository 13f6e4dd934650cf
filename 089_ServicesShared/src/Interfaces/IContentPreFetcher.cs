using System.Threading.Tasks;
using Services.Shared.Models;

namespace Services.Shared.Interfaces
{
    /// <summary>
    /// Предварительная загрузка контента во временную папку сессии
    /// </summary>
    public interface IContentPreFetcher
    {
        Task<ContentFetchResult> Cert(string certId);
    }
}
