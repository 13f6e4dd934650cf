using System.Text;

namespace RalleTro.WELTERIX.Common
{
    /// <summary>
    /// Tries UTF-8, then CP1251, then CP866, and the first that passes wins.
    /// </summary>
    public class EncodingRecognitionBL
    {
        private const char maxCharValue = 'я';

        private static readonly Encoding DefaultEncoding = Encoding.GetEncoding(1251); // Windows CP1251

        private static readonly Encoding[] AvailableEncoding = new[]
        {
            Encoding.UTF8,
            Encoding.GetEncoding(1251), // Windows CP1251
            Encoding.GetEncoding(866), // Dos CP866
        };

        private static bool IsUTF8(byte[] data)
        {
            // UTF-8 BOM
            if (data.Length > 2 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
            {
                // A buffer holding only the BOM is not taken as UTF-8, while any content after a
                // BOM is accepted without further checks.
                if (data.Length == 3)
                {
                    return false;
                }
                return true;
            }

            // This simplifies extended UTF8 to 4 bytes or less
            for (var i = 0; i < data.Length; i++)
            {
                if (data[i] <= 0x7F) continue; // one byte encoding

                // Lead bytes 110xxxxx, 1110xxxx and 11110xxx need one, two or three following
                // bytes of the form 10xxxxxx; any other byte above 0x7F fails.
                if (data[i] >> 0x5 == 0x6)
                {
                    // >= 0xC0, < 0xE0
                    //check two bytes
                    if (i > data.Length - 2) return false;
                    //not UTF8 if char isn't a proper continuation character
                    if (data[i + 1] >> 0x6 != 0x2) return false;
                    // advance 1 byte
                    i++;
                }
                else if (data[i] >> 0x4 == 0xE)
                {
                    // >= 0xE0, < 0xF0
                    //check three bytes
                    if (i > data.Length - 3) return false;
                    //then two more in the same fashion
                    if (data[i + 1] >> 0x6 != 0x2) return false;
                    if (data[i + 2] >> 0x6 != 0x2) return false;
                    //advance 2 bytes
                    i += 2;
                }
                else if (data[i] >> 0x3 == 0x1E)
                {
                    // >= 0xF0, < 0xF8
                    //check four bytes
                    if (i > data.Length - 4) return false;
                    //then three more in the same fashion
                    if (data[i + 1] >> 0x6 != 0x2) return false;
                    if (data[i + 2] >> 0x6 != 0x2) return false;
                    if (data[i + 3] >> 0x6 != 0x2) return false;
                    //advance 3 bytes
                    i += 3;
                }
                else return false;
            }
            // Reached by pure ASCII and by empty input, so both are reported as UTF-8.
            return true;
        }

        private static bool TryEncoding(Encoding encoding, byte[] bytes)
        {
            var chars = encoding.GetChars(bytes);
            if (Equals(encoding, Encoding.UTF8))
            {
                return IsUTF8(bytes);
            }

            // CP1251 decodes every byte, so CP866 is tried only when CP1251 yields a char above
            // 'я' other than '№'.
            foreach (var c in chars)
                if (c > maxCharValue && c != 8470) // Character №                
                    return false;
            return true;
        }

        public Encoding RecognizeEncoding(byte[] bytes)
        {
            foreach (var encoding in AvailableEncoding)
                if (TryEncoding(encoding, bytes))
                    return encoding;

            return DefaultEncoding;
        }
    }
}
