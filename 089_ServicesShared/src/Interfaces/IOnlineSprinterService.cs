using System.IO;
using System.Threading.Tasks;
using Services.Shared.Models;
using ZalneTro.Abstractions.Abstract;

namespace Services.Shared.Interfaces
{
    /// <summary>
    /// Интеграция с онлайн спринтером
    /// </summary>
    public interface IOnlineSprinterService
    {
        Task<OnlineSprinterLink> ImportFileToOsAndCreateLink(Stream content, string fileName, string boxName);

        Task<string> GenerateLinkForCreateDocumentType(string boxName, DocumentType documentType);

        Task<string> GenerateLinkForCreateDocumentType(string boxName, string redirectTopic);
    }
}
