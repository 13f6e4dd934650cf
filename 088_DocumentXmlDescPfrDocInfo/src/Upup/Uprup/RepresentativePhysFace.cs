/*
 * Natural-person representative for Uprup. Unlike RepresentativePhysFaceUpup, it places Position
 * in the common namespace as well, so every one of its elements lands there.
 */
using System.Xml.Serialization;
using DocumentXmlDesc.PfrDocInfo.Common;

namespace DocumentXmlDesc.PfrDocInfo.Upup.Uprup
{
    public class RepresentativePhysFace
    {
        /// <summary>
        /// Fio omits the Patronymic element when that value is blank.
        /// </summary>
        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "ФИО")]
        public Fio Fio { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "СНИЛС")]
        public string Snils { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Должность")]
        public string Position { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Телефон")]
        public string PhoneNumber { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "АдресЭлПочты")]
        public string Email { get; set; }
    }
}
