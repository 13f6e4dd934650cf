using System.IO;
using Common.Interfaces.Support;

namespace Helper.Module.Interfaces
{
    /// <summary>
    /// Сжатие и распаковка gzip во временные файлы.
    /// </summary>
    public interface IGzipModuleOperator
    {
        TempDelTxStream GetPacktedStream(Stream sourceStream);

        TempDelTxStream UnpackStream(Stream packtedStream);
    }
}
