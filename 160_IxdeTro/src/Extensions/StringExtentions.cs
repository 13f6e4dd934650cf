/*
 * String conversions for native interop: two hex decoders, and encoders that append a terminating
 * zero for ANSI or wide native strings.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace IxdeTro.Extensions
{
    internal static class StringExtentions
    {
        /// <summary>
        /// Takes each pair starting at an even index, so "0A1f" gives 0x0A, 0x1F. An odd length
        /// makes the last Substring throw, and whitespace is not skipped.
        /// </summary>
        public static byte[] HexStrToBytes(this string hex) =>
            Enumerable.Range(0, hex.Length)
                .Where(x => x % 2 == 0)
                .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                .ToArray();

        public static byte[] DecodeHexString(this string hexString)
        {
            int whitespaceCount = 0;

            string hex = hexString;
            if (hex.Length > 0 && hex[0] == 8206)
            {
                hex = hex.Substring(1);
            }

            for (int i = 0; i < hex.Length; i++)
            {
                if (char.IsWhiteSpace(hex[i]))
                {
                    whitespaceCount++;
                }
            }

            // Odd digit counts round down, so a last lone nibble is never stored.
            byte[] bytes = new byte[(hex.Length - whitespaceCount) / 2];
            byte currentByte = 0;
            bool nibblePending = false;
            int index = 0;

            for (int j = 0; j < hex.Length; j++)
            {
                char c = hex[j];
                if (char.IsWhiteSpace(c))
                {
                    continue;
                }

                // No reset between bytes is needed: two 4-bit shifts through a byte push out the
                // previous pair, so "0a 1F" gives 0x0A then 0x1F.
                currentByte = (byte)(currentByte << 4);
                currentByte = (byte)(currentByte | HexToByte(c));
                nibblePending = !nibblePending;
                if (!nibblePending)
                {
                    bytes[index] = currentByte;
                    index++;
                }
            }

            return bytes;
        }

        private static byte HexToByte(char val)
        {
            if (val <= '9' && val >= '0')
            {
                return (byte)(val - 48);
            }

            if (val >= 'a' && val <= 'f')
            {
                return (byte)(val - 97 + 10);
            }

            if (val >= 'A' && val <= 'F')
            {
                return (byte)(val - 65 + 10);
            }

            // Any non-hex character yields 255, which ORs in all bits, so "zz" decodes to 0xFF.
            return byte.MaxValue;
        }
        public static byte[] EncodeToNativeAscii(this string value) =>
            Encoding.ASCII.GetBytes(value + '\0');
        /// <summary>
        /// Windows gets UTF-16 (two bytes per char) and other platforms UTF-32 (four), so "ab" with
        /// its terminator becomes 6 or 12 bytes.
        /// </summary>
        public static byte[]? EncodeToNativeUnicode(this string value, bool bAddNull = true)
        {
            bool IsWindowsPlatform = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
            return (IsWindowsPlatform ? Encoding.Unicode : Encoding.UTF32).GetBytes(
                bAddNull
                    ? value + '\0'
                    : value);
        }

    }
}
