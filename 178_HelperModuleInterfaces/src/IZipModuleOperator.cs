using System.IO;
using Helper.Module.Interfaces.Support;

namespace Helper.Module.Interfaces
{
    /// <summary>
    /// Упаковка в zip и распаковка через временные файлы и папки.
    /// </summary>
    public interface IZipModuleOperator
    {
        IUnzipDesc UnpackZip(string pathToSourceZip, bool deleteSource = false);

        IZipDescFile GetFirstOfFileFromZip(Stream zipToUnpack);

        IZipDescFile CreateZipFromStream(Stream sourceStream, string fileName);

        IUnzipDesc UnpackZip(Stream zipToUnpack);

        IZipDescFile CreateZipToStreamFromFolder(string pathToFolder, bool deleteSource = false);
    }
}
