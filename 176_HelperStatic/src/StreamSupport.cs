using System.IO;
using System.Text;
using Helper.Static.Common.Stream;

namespace Helper.Static
{
    /// <summary>
    /// Чтение потоков целиком.
    /// </summary>
    public static class StreamSupport
    {
        /// <summary>
        /// Весь поток в массив байт: поток с возможностью перемещения читается с начала.
        /// </summary>
        public static byte[] ConvertStreamToByte(this Stream stream)
        {
            return stream.GetBytesFromStream();
        }

        /// <summary>
        /// Весь поток в строку в указанной кодировке.
        /// </summary>
        public static string GetStringFromStream(Stream stream, Encoding encoding)
        {
            return encoding.GetString(stream.ConvertStreamToByte());
        }
    }
}
