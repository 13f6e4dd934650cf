using Helper.Interfaces.Zip.Support;
using System.IO.Compression;

namespace Helper.Zip.Model
{
    /// <summary>
    /// Pairs the temp-file stream with the archive over it. Dispose the archive first so its
    /// contents reach the stream.
    /// </summary>
    public class ZipIArchiveSourceInfo : IZipIArchiveSourceInfo
    {
        /// <summary>
        /// FileStream по файлу архива (возможно изменение поэтому он без readOnly)
        /// </summary>
        public TxFileStream ZipArchiveSavedStream { get; set; }

        /// <summary>
        /// ZipArchive созданный по сохраненному архиву, stream остается открытым
        /// </summary>
        public ZipArchive ZipArchiveInfo { get; set; }
    }
}
