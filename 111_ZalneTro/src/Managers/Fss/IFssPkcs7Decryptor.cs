using System.IO;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace ZalneTro.Managers.Fss
{
    /// <summary>
    /// Интерфейс расширенный расшифровки PKCS7-формата
    /// </summary>
    internal interface IFssPkcs7Decryptor
    {
        /// <summary>
        /// Извлечь данные из документа (PKCS7)
        /// </summary>
        /// <param name="document">Документ</param>
        Task<Stream> ExtractPkcs7Content(IDocumentWithContent document);
    }
}
