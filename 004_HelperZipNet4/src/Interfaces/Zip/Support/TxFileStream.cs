// The module-system twin of 177_HelperInterfaces: the same names in the synchronous DotNetZip form that this part implements.
using System.IO;

namespace Helper.Interfaces.Zip.Support
{
    /// <summary>
    /// Поток по временному файлу архива: the file is deleted when the stream is closed.
    /// </summary>
    public class TxFileStream : FileStream
    {
        public TxFileStream(string file, FileMode mode, FileAccess access)
            : base(file, mode, access, FileShare.Read, 4096, FileOptions.DeleteOnClose)
        {
        }
    }
}
