/*
 * Holds the file name of a document's content as an XML attribute.
 */
using System.Xml.Serialization;

namespace FssXmlDecl.PackageDescPart.DocPart
{
    public class PackageDocumentContent
    {
        [XmlAttribute("имяФайла")]
        public string FileName { get; set; }
    }
}
