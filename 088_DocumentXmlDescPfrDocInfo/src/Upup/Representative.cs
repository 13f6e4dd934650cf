/*
 * Offers three alternative representative forms: a natural person, a legal entity or a sole
 * proprietor. Unset forms are omitted, and AuthorizedRepresentative extends this class.
 */
using System.Xml.Serialization;
using DocumentXmlDesc.PfrDocInfo.Common;

namespace DocumentXmlDesc.PfrDocInfo.Upup
{
    public class Representative
    {
        [XmlElement(ElementName = "ПредставительФизЛицо")]
        public RepresentativePhysFaceUpup RepresentativePhysFaceUpup { get; set; }

        [XmlElement(ElementName = "ПредставительЮЛ")]
        public Ul RepresentativeUl { get; set; }

        [XmlElement(ElementName = "ПредставительИП")]
        public Ip RepresentativeIp { get; set; }
    }
}
