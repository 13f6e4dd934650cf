using System;
using System.IO;
using System.Threading.Tasks;

namespace FileProvider.FileSystem.Interfaces
{
    /// <summary>
    /// Хранилище веб-модуля: сохраненный поток получает новый Guid, по нему читается и удаляется.
    /// </summary>
    public interface IFileProvider
    {
        Stream Get(Guid contentId);

        bool CheckThatExist(Guid contentId);

        Task<Guid> Store(Stream docStream);

        bool Delete(Guid id);
    }
}
