using System.IO;
using PoA.Interface.Models;

namespace PoA.Interface.StorageAdapter
{
    /// <summary>
    /// Reads and validates one document format.
    /// </summary>
    public interface IFormatProviderBase
    {
        /// <summary>
        /// Получить информацию из формата доверенности по байтам
        /// </summary>
        /// <param name="originalBytes"></param>
        /// <returns></returns>
        IPoADocInfo GetDocInfoFromFormat(byte[] originalBytes);

        /// <summary>
        /// Получить информацию о доверенности из формата, функция поиска
        /// </summary>
        /// <param name="poADocInfo"></param>
        /// <returns></returns>
        Stream GetDocInfo(IPoADocInfo poADocInfo);

        /// <summary>
        /// ValidateBySchema gives only pass or fail; use ValidateBySchemaWithAllErrorText to get
        /// the error text.
        /// </summary>
        bool ValidateBySchema(Stream fileToValidateStream);

        ( bool Success, string ErrorMessage ) ValidateBySchemaWithAllErrorText(Stream fileToValidateStream);
    }
}
