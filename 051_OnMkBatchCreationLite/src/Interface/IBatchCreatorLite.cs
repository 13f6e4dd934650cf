using Helper.Interfaces.Zip.Support;
using OnlineMK.Models.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OnMkBatchCreationLite.Interface
{

    /// <summary>
    /// Three ways to build a zip batch: attachments from a folder, attachments from the stream
    /// provider by file name, or the description alone. Every overload rejects a null or empty
    /// document list.
    /// </summary>
    public interface IBatchCreatorLite
    {
        /// <summary>
        /// Создает zip пачку по переданным данным и с добавлением файлов вложений
        /// </summary>
        /// <param name="batchDesc">Описание вложений</param>
        /// <param name="pathToFolder">Путь к папке с файлами вложений</param>
        Task<TxFileStream> CreateDefaultBatchFromDescription(Batch batchDesc, string pathToFolder);
        /// <summary>
        /// Создает zip пачку по переданным данным и с добавлением файлов вложений
        /// </summary>
        /// <param name="batchDesc">Описание вложений</param>
        /// <param name="fileInProviderInfo">Словарь с именем файла в заявке и его хранилищем в провайдере</param>
        Task<TxFileStream> CreateDefaultBatchFromDescription(Batch batchDesc, Dictionary<string, Guid> fileInProviderInfo);
        /// <summary>
        /// Создает zip пачку по переданным данным
        /// </summary>
        /// <param name="batchDesc">Описание вложений</param>
        Task<TxFileStream> CreateDefaultBatchFromDescription(Batch batchDesc);
    }

}
