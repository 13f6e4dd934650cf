// The module-system twin of 177_HelperInterfaces: the same names in the synchronous DotNetZip form that this part implements.
using System.IO;

namespace Helper.Interfaces.Zip
{
    /// <summary>
    /// Сжатие и распаковка gzip в памяти.
    /// </summary>
    public interface IGzipOperator
    {
        byte[] CompressToByteArray(Stream data);

        Stream Compress(byte[] data);

        Stream Compress(Stream data);

        void DecompessToSourceStream(byte[] loadedData, Stream result);
    }
}
