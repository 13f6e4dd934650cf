using System.IO;

namespace Common.Interfaces.Support
{
    /// <summary>
    /// Поток временного файла: the file is deleted when the stream is closed.
    /// </summary>
    public class TempDelTxStream : FileStream
    {
        public TempDelTxStream(string path, FileMode mode, FileAccess access)
            : base(path, mode, access, FileShare.Read, 4096, FileOptions.DeleteOnClose)
        {
        }
    }
}
