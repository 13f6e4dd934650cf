/*
 * Upup document content made of four child elements. None of them declares a namespace, so each
 * takes the one the serializer gives this type.
 */
using System.Xml.Serialization;

namespace DocumentXmlDesc.PfrDocInfo.Upup
{
    public class Upup
    {
        [XmlElement(ElementName = "ДокументПодтверждающийПолномочия")]
        public ConfirmationAuthorityDocument ConfirmationAuthorityDocument { get; set; }
        
        [XmlElement(ElementName = "Страхователь")]
        public Policyholder Policyholder { get; set; }

        /// <summary>
        /// Typed as the base Representative, so the extra element defined in
        /// AuthorizedRepresentative is not available here.
        /// </summary>
        [XmlElement(ElementName = "УполномоченныйПредставитель")]
        public Representative AuthorizedRepresentative { get; set; }

        [XmlElement(ElementName = "ПредставительСотрудник")] 
        public RepresentativeEmployee RepresentativeEmployee { get; set; }
    }
}
