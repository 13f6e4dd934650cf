/*
 * Sends a JSON string to the native library and returns its JSON reply. The request goes in as
 * UTF-8 bytes with their length. The library returns a pointer to its own buffer and a length, and
 * the code copies that many bytes into a managed array and decodes them as UTF-8.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CryptoOperations.CryptoAxPlugin.Support
{
    /// <summary>
    /// Класс проксирования вызовов крипты
    /// </summary>
    internal static class CryptoAxProxy
    {
        /// <summary>
        /// Универсальный прокси вызов
        /// </summary>
        internal static unsafe string UneversalMethod(string universalJson)
        {
            var requestBytes = Encoding.UTF8.GetBytes(universalJson);
            byte* buffer = null;
            int len = 0;

            CryptoAxImport.UniversalMethod(requestBytes, requestBytes.Length, &buffer, &len);

            byte[] replyBytes = new byte[len];
            Marshal.Copy((IntPtr)buffer, replyBytes, 0, len);
            var result = Encoding.UTF8.GetString(replyBytes);
            // The native buffer is released only after copying, because decoding works from the
            // managed copy.
            CryptoAxImport.FreeBuffer(buffer);
            return result;
        }
    }
}
