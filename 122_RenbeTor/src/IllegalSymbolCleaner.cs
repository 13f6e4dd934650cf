/*
 * Removes characters that XML 1.0 does not allow, either from a string or from raw bytes that are
 * decoded, cleaned and re-encoded as UTF-8.
 */
using System.IO;
using System.Text;
using System.Xml;

namespace RenbeTor
{
    public static class IllegalSymbolCleaner
    {
        public static byte[] ClearIllegalSymbolFromBytes(byte[] bytes)
        {
            string value = null;
            using (var ms = new MemoryStream(bytes))
            {
                var reader = new XmlTextReader(ms);
                reader.XmlResolver = null;
                reader.MoveToContent();
                // The reader is used only to detect the declared encoding: windows-1251 documents
                // are decoded with that code page, anything else as UTF-8, and the returned bytes
                // are UTF-8 in both cases.
                value = !reader.Encoding.Equals(Encoding.GetEncoding("windows-1251"))
                            ? Encoding.UTF8.GetString(bytes)
                            : Encoding.GetEncoding("windows-1251").GetString(bytes);
            }
            return Encoding.UTF8.GetBytes(ClearIllegalSymbolFromXml(value)); 
        }

        public static string ClearIllegalSymbolFromXml(string in_string)
        {
            if (in_string == null)
                return null;
            string outString;
            // When nothing was removed, the original string instance is returned rather than the
            // rebuilt copy.
            if (CheckIllegalSymbolInString(in_string, out outString))
                return outString;
            return in_string;
        }

        public static bool CheckIllegalSymbolInString(string value, out string correctResult)
        {
            bool result = false;
            var correctValue = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                char ch = value[i];
                // Kept ranges are 0x20–0xD7FF and 0xE000–0xFFFD plus tab, LF and CR; each char is
                // one UTF-16 unit, so surrogate units fall outside these ranges and are removed.
                if (ch >= 32 && ch <= 55295 ||
                    ch >= 57344 && ch <= 65533 ||
                    ch == '\t' || ch == '\n' || ch == '\r')
                    correctValue.Append(ch);
                else
                    result = true;
            }
            correctResult = correctValue.ToString();
                      
            return result;
        }
    }
}
