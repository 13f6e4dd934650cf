/*
 * Decides whether a byte array holds XML and which encodings apply. DetectXml guesses a text
 * encoding with GetEncoding, decodes the bytes, and tries XDocument.Parse only when the text
 * starts with '<' after optional whitespace. A parse failure leaves the result at its defaults:
 * IsXml false and both encodings null. GetEncoding picks UTF-8 unless CanBeUtf8 rules it out, in
 * which case code page 1251 is used.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace Jalmevo.WELTERIX.KndVersionIdentification
{
    public class IdentificationUtils
    {
        private static readonly Regex              XmlWhitespaces = new Regex("^[ \t\r\n]*<");

        public static XmlDetectResult DetectXml(byte[] documentImage)
        {
            var result = new XmlDetectResult();
            try
            {
                Encoding encoding = GetEncoding(documentImage);

                string content;
                using (var ms = new MemoryStream(documentImage))
                using (var reader = new StreamReader(ms, encoding, false))
                {
                    content = reader.ReadToEnd();
                }

                if (content.Length > 0 && ((content[0] == '<') || content.TrimStart().StartsWith("<", StringComparison.Ordinal) || XmlWhitespaces.Match(content).Success))
                {
                    var document = XDocument.Parse(content);
                    result.IsXml = true;
                    result.SourceEncoding = encoding;

                    var stringEncoding = document.Declaration != null ? document.Declaration.Encoding : null;
                    // Encoding.GetEncoding throws ArgumentException for a name it does not know,
                    // and only XmlException is caught, so that exception leaves DetectXml.
                    if (!String.IsNullOrEmpty(stringEncoding))
                    {
                        result.DocumentEncoding = Encoding.GetEncoding(stringEncoding);
                    }
                    // Without a declared encoding, the encoding used for decoding stands in as the
                    // document encoding.
                    if(result.DocumentEncoding == null)
                    {
                        result.DocumentEncoding = result.SourceEncoding;
                    }
                }
            }
            catch (XmlException)
            {
                //not XML
            }  
            return result;
        }
 
        public static Boolean IsXml(byte[] documentImage)
        {
            return DetectXml(documentImage).IsXml;
        }
 
        //возвращает encoding
        public static Encoding GetEncoding(byte[] documentImage)
        {
            if (!CanBeUtf8(documentImage))
                return Encoding.GetEncoding(1251);

            return Encoding.UTF8;
        }
 
        public static Boolean CanBeUtf8(byte[] bytes)
        {
            // Rejects only two adjacent bytes that both have their top two bits set, such as 0xCF
            // 0xD0, because in UTF-8 a lead byte is followed by a 10xxxxxx byte. A pair like 0xD0
            // 0x9F passes, and arrays shorter than two bytes return true.
            for (int i = 0; i + 1 < bytes.Length; i++)
            {
                var isLeadByte = (bytes[i] & 0xC0) == 0xC0;
                var isNextLeadByte = (bytes[i + 1] & 0xC0) == 0xC0;
                if (isLeadByte & isNextLeadByte)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
