using System;
using System.Text;

namespace Helper.Static
{
    /// <summary>
    /// Преобразования строк.
    /// </summary>
    public static class StringConvertSupport
    {
        /// <summary>
        /// Байты из строки base64; строка не в base64 отдаётся своими байтами в UTF-8.
        /// </summary>
        public static byte[] FromBase64IfNeed(this string source)
        {
            var buffer = new byte[source.Length];
            return Convert.TryFromBase64String(source, buffer, out var written)
                ? buffer.AsSpan(0, written).ToArray()
                : Encoding.UTF8.GetBytes(source);
        }
    }
}
