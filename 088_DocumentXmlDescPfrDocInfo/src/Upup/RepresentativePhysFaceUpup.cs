/*
 * Natural-person representative used in Upup documents. Its fields match RepresentativePhysFace
 * except for Position, which declares no namespace. Position is therefore written in the namespace
 * the serializer gives the enclosing type, while the other fields go in the common namespace.
 */
using System.Xml.Serialization;
using DocumentXmlDesc.PfrDocInfo.Common;

namespace DocumentXmlDesc.PfrDocInfo.Upup
{
    public class RepresentativePhysFaceUpup
    {
        /// <summary>
        /// Fio drops its Patronymic element when that value is blank.
        /// </summary>
        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "ФИО")]
        public Fio Fio { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "СНИЛС")]
        public string Snils { get; set; }

        [XmlElement(ElementName = "Должность")]
        public string Position { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Телефон")]
        public string PhoneNumber { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "АдресЭлПочты")]
        public string Email { get; set; }
    }
}
