using System.IO;
using Common.Interfaces.Support;
using FileProvider.Interfaces.Enum;

namespace FileProvider.Interfaces
{
    /// <summary>
    /// Одно хранилище (файловая система, база данных) за IFileProvider.
    /// </summary>
    public interface IFileProviderInternal
    {
        string Name { get; }

        PriorityType PriorityType { get; }

        void Store(IContentInfo contentInfo, Stream stream);

        Stream Get(IContentInfo contentInfo);

        bool CheckThatExist(IContentInfo contentInfo);
    }
}
