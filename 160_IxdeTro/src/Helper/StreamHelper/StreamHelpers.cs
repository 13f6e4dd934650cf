using System.IO;

namespace IxdeTro.Helper.StreamHelper
{
    internal static class StreamChecker
    {
        /// <summary>
        /// Поток, в который можно писать результат.
        /// </summary>
        public static bool CheckStreamForWork(Stream stream) => stream != null && stream.CanWrite;

        /// <summary>
        /// Поток с известной длиной.
        /// </summary>
        public static bool CheckStreamForWorkWithLength(Stream stream) => stream != null && stream.CanSeek;
    }

    internal static class StreamConverter
    {
        /// <summary>
        /// Данные потока от текущей позиции до конца.
        /// </summary>
        public static byte[] ReadToEnd(this Stream stream)
        {
            using var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            return buffer.ToArray();
        }
    }
}
