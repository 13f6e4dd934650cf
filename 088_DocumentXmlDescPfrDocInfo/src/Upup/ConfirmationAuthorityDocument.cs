/*
 * Document confirming authority, with name, number, issuer and validity dates. Several elements
 * declare no namespace, so they take the namespace the serializer assigns to the enclosing type.
 */
using System.Xml.Serialization;

namespace DocumentXmlDesc.PfrDocInfo.Upup
{
    public class ConfirmationAuthorityDocument
    {
        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Наименование")]
        public string Name { get; set; }

        [XmlElement(ElementName = "Номер")]
        public string Number { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "КемВыдан")]
        public string IssuedBy { get; set; }

        /// <summary>
        /// The dates are strings, so their format is entirely up to the caller.
        /// </summary>
        [XmlElement(ElementName = "ДатаНачалаДействия")]
        public string ActionStartDate { get; set; }

        [XmlElement(ElementName = "ДатаОкончанияДействия")]
        public string ExpirationDate { get; set; }
    }
}
