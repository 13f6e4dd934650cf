/*
 * Holds the outcome of DetectXml: whether the bytes parsed as XML, plus the decoding and declared
 * encodings.
 */
using System;
using System.Text;

namespace Jalmevo.WELTERIX.KndVersionIdentification
{
    public class XmlDetectResult
    {
        public Encoding SourceEncoding { get; set; }
        public Encoding DocumentEncoding { get; set; }
        public Boolean IsXml { get; set; }
    }
}
