/*
 * Names one signature file of a document, with its role, as XML attributes.
 */
using System.Xml.Serialization;

namespace FssXmlDecl.PackageDescPart.DocPart
{
    public class PackageDescriptionDocumentSignature
    {
        [XmlAttribute("имяФайла")]
        public string FileName { get; set; }

        [XmlAttribute("роль")]
        public string Role { get; set; }
    }
}
