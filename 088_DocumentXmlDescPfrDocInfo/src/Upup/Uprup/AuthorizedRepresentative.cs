/*
 * Adds its own natural-person element to the three inherited from Representative. XmlSerializer
 * writes the inherited members first.
 */
using System.Xml.Serialization;
using DocumentXmlDesc.PfrDocInfo.Common;

namespace DocumentXmlDesc.PfrDocInfo.Upup.Uprup
{
    public class AuthorizedRepresentative : Representative
    {
        [XmlElement(ElementName = "ПредставительФизЛицо11111")]
        public RepresentativePhysFace RepresentativePhysFace { get; set; }
    }
}
