using System.IO;
using System.Threading.Tasks;

namespace Helper.Interfaces.Zip
{
    /// <summary>
    /// Сжатие данных в gzip.
    /// </summary>
    public interface IGzipOperator
    {
        Task<Stream> Compress(Stream data);
    }
}
