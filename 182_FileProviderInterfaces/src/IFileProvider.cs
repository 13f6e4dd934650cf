using System.IO;
using Common.Interfaces.Support;

namespace FileProvider.Interfaces
{
    /// <summary>
    /// Хранилище документов модульной системы: документ ищется и сохраняется по IContentInfo.InternalDocId.
    /// </summary>
    public interface IFileProvider
    {
        Stream GetDocStream(IContentInfo docStorageDesc);

        void SaveDocToStorage(IContentInfo docStorageDesc, string pathToFile, bool removeOriginalFile = false);

        void SaveDocToStorage(IContentInfo docStorageDesc, Stream docStream);

        bool CheckThatExist(IContentInfo contentInfo);
    }
}
