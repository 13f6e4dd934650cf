/*
 * Holds the sender system's subject type and identifier as XML attributes of the
 * <системаОтправителя> element.
 */
using System.Xml.Serialization;

namespace FssXmlDecl.PackageDescPart
{
    /// <summary>
    /// Система отправителя пакета.
    /// </summary>
    public class SenderType
    {
        [XmlAttribute("типСубъекта")]
        public string ActorType { get; set; }

        [XmlAttribute("идентификаторСубъекта")]
        public string ActorId { get; set; }
    }
}
