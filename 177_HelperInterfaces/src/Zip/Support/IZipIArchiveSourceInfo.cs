using System.IO.Compression;

namespace Helper.Interfaces.Zip.Support
{
    /// <summary>
    /// Архив в работе и временный файл, в котором он хранится.
    /// </summary>
    public interface IZipIArchiveSourceInfo
    {
        TxFileStream ZipArchiveSavedStream { get; set; }

        ZipArchive ZipArchiveInfo { get; set; }
    }
}
