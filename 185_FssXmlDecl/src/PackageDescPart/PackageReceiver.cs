/*
 * Holds the receiver's subject type and identifier as XML attributes of the <получатель> element.
 */
using System.Xml.Serialization;

namespace FssXmlDecl.PackageDescPart
{
    /// <summary>
    /// Получатель пакета.
    /// </summary>
    public class PackageReceiver
    {
        [XmlAttribute("типСубъекта")]
        public string SubjectType { get; set; }

        [XmlAttribute("идентификаторСубъекта")]
        public string SubjectId { get; set; }
    }
}
