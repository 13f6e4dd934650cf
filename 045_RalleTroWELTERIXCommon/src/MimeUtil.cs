/*
 * Maps file names to MIME types and MIME types back to default extensions, using the constants
 * declared below.
 */
using System;

namespace RalleTro.WELTERIX.Common
{
    public class MimeUtil
    {
        public const String TextPlain = "text/plain";
        public const String TextHtml = "text/html";
        public const String TextXml = "text/xml";
        public const String ApplicationOctetStream = "application/octet-stream";
        public const String ApplicationZip = "application/zip";
        public const String ApplicationPdf = "application/pdf";
        public const String ApplicationJson = "application/json";
        public const string ApplicationXlsx = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";

        /// <summary>
        /// Matching ignores case and checks only the suffix, so "Report.HTM" and "page.html" both
        /// give text/html. The json and xlsx types are never returned here, and anything
        /// unrecognised becomes application/octet-stream.
        /// </summary>
        public static String GetContentTypeByFileName(String fileName)
        {
            String lowerFileName = fileName.ToLower();
            if (lowerFileName.EndsWith(".txt"))
            {
                return TextPlain;
            }
            if (lowerFileName.EndsWith(".xml"))
            {
                return TextXml;
            }
            if (lowerFileName.EndsWith(".html") || lowerFileName.EndsWith(".htm"))
            {
                return TextHtml;
            }
            if (lowerFileName.EndsWith(".zip"))
            {
                return ApplicationZip;
            }
            if (lowerFileName.EndsWith(".pdf"))
            {
                return ApplicationPdf;
            }
            return ApplicationOctetStream;
        }

        public static String GetDefaultFileExtensionByContentType(String contentType)
        {
            // The content type must match one of the constants exactly after lowercasing. A value
            // carrying parameters, such as a charset, falls through to null, as do json, xlsx and
            // unknown types.
            switch (contentType.ToLower())
            {
                case TextPlain:
                    return "txt";
                case TextHtml:
                    // Html maps to the short "htm" extension.
                    return "htm";
                case TextXml:
                    return "xml";
                case ApplicationOctetStream:
                    return "bin";
                case ApplicationZip:
                    return "zip";
                case ApplicationPdf:
                    return "pdf";
            }
            return null;
        }
    }
}
