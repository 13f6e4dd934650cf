/*
 * Holds the sender's subject type and identifier as XML attributes of the <отправитель> element.
 */
using System.Xml.Serialization;

namespace FssXmlDecl.PackageDescPart
{
    /// <summary>
    /// Отправитель пакета.
    /// </summary>
    public class PackageDescriptionActor
    {
        [XmlAttribute("типСубъекта")]
        public string SubjectType { get; set; }

        [XmlAttribute("идентификаторСубъекта")]
        public string SubjectId { get; set; }
    }
}
