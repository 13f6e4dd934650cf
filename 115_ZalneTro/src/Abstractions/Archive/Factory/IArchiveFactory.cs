/*
 * Declares how callers get an archive manager: a new empty archive, or one opened over an existing
 * stream, optionally read-only and with a chosen entry-name encoding. It also offers gzip
 * compression and decompression between two streams. Both opening an archive and gzip
 * decompression come in async and sync forms.
 */
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace ZalneTro.Abstractions.Archive.Factory
{
    /// <summary>
    ///     Создание архивов и сжатие gzip
    /// </summary>
    public interface IArchiveFactory
    {
        Task<IArchiveManager> Create();

        Task<IArchiveManager> Create(Encoding entryNameEncoding);

        Task<IArchiveManager> Create(Stream existArchive, bool readOnly = false);

        Task<IArchiveManager> Create(Stream existArchive, Encoding entryNameEncoding, bool readOnly = false);

        IArchiveManager CreateSync(Stream existArchive, bool readOnly = false);

        IArchiveManager CreateSync(Stream existArchive, Encoding entryNameEncoding, bool readOnly = false);

        Task GzipCompress(Stream originalStream, Stream compressedStream);

        Task GzipDecompress(Stream compressedStream, Stream decompressedStream);

        void GzipDecompressSync(Stream compressedStream, Stream decompressedStream);
    }
}
