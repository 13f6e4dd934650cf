/*
 * Adds to the archive manager the calls that bind it to streams: a new archive with an entry-name
 * encoding and a target stream, or an existing, possibly read-only archive.
 */
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace ZalneTro.Abstractions.Archive
{
    /// <summary>
    ///     Архив, который открывается или создается над потоком
    /// </summary>
    public interface IArchiveCreator : IArchiveManager
    {
        Task Create(Encoding entryNameEncoding, Stream sourceToSaveStream);

        Task Create(Stream existArchive, Encoding entryNameEncoding, bool readOnly);

        void CreateSync(Stream existArchive, Encoding entryNameEncoding, bool readOnly);
    }
}
