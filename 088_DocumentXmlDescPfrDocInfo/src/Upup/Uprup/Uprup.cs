/*
 * Uprup document content, the same element layout as Upup. Here the authorized representative is
 * typed AuthorizedRepresentative, which allows its extra element, and PolicyholderUl holds the
 * whole Policyholder choice.
 */
using System.Xml.Serialization;

namespace DocumentXmlDesc.PfrDocInfo.Upup.Uprup
{
    public class Uprup
    {
        [XmlElement(ElementName = "ДокументПодтверждающийПолномочия")]
        public ConfirmationAuthorityDocument ConfirmationAuthorityDocument { get; set; }

        [XmlElement(ElementName = "Страхователь")]
        public Policyholder PolicyholderUl { get; set; }

        [XmlElement(ElementName = "УполномоченныйПредставитель")]
        public AuthorizedRepresentative AuthorizedRepresentative { get; set; }

        [XmlElement(ElementName = "ПредставительСотрудник")]
        public RepresentativeEmployee RepresentativeEmployee { get; set; }
    }
}
