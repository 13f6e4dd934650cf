/*
 * Returns a stream holding content extracted from a compressed document stream, with the
 * compression kind given by ArchiveType, in async and sync forms.
 */
using System.IO;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Enums;

namespace ZalneTro.Abstractions.Archive
{
    /// <summary>
    ///     Извлечение сжатого содержимого документа
    /// </summary>
    public interface IArchiveUnpackerLite
    {
        Task<Stream> ExtractFromArchive(Stream existArchive, ArchiveType archiveType);

        Stream ExtractFromArchiveSync(Stream existArchive, ArchiveType archiveType);
    }
}
