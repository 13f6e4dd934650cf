/*
 * Describes one package document for XmlSerializer. Its identity, type codes, content type, flags
 * and original file name are attributes, while its content file and its signatures are child
 * elements.
 */
using System.Xml.Serialization;

namespace FssXmlDecl.PackageDescPart.DocPart
{
    /// <summary>
    /// Документ пакета: файл содержимого в контейнере и его подписи.
    /// </summary>
    public class PackageDescriptionDocument
    {
        [XmlAttribute("идентификаторДокумента")]
        public string DocumentId { get; set; }

        [XmlAttribute("типДокумента")]
        public string DocumentTypeName { get; set; }

        [XmlAttribute("кодТипаДокумента")]
        public string DocumentTypeСode { get; set; }

        [XmlAttribute("типСодержимого")]
        public string ContentType { get; set; }

        /// <summary>
        /// XmlSerializer writes both flags as "true" or "false", and it always writes them, because
        /// bool has no null.
        /// </summary>
        [XmlAttribute("сжат")]
        public bool IsCompressed { get; set; }

        [XmlAttribute("зашифрован")]
        public bool IsEncrypted { get; set; }

        [XmlAttribute("исходноеИмяФайла")]
        public string InitialFileName { get; set; }

        [XmlElement("содержимое")]
        public PackageDocumentContent Content { get; set; }

        /// <summary>
        /// Each signature becomes a separate &lt;подпись&gt; element; a null array writes none.
        /// </summary>
        [XmlElement("подпись")]
        public PackageDescriptionDocumentSignature[] Signatures { get; set; }
    }
}
