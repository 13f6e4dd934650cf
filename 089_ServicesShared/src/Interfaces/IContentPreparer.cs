using System.IO;
using System.Threading.Tasks;

namespace Services.Shared.Interfaces
{
    /// <summary>
    /// Получение подготовленного контента: документов распакованного пакета и файлов временной папки сессии
    /// </summary>
    public interface IContentPreparer
    {
        Task<(string, Stream)> GetDocContent(string messageId, string contentId, string originalContentName);

        Task<(string, Stream)> GetArchiveWithSign(string messageId, string contentId, string resultContainerFileName);

        (string, Stream) GetVisualizationResult(long idTransaction, string idInContainer, string originalFileName);

        Task<Stream> GetContent(string messageId, string contentId);

        Stream GetVisualizationResult(string tempId);

        Stream GetCerInfo(string certId);
    }
}
