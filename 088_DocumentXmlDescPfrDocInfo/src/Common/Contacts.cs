/*
 * Phone and email pair mapped to elements in the common namespace, with nulls omitted on output.
 */
using System.Xml.Serialization;

namespace DocumentXmlDesc.PfrDocInfo.Common
{
    class Contacts
    {
        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Телефон")]
        public string PhoneNumber { get; set; }
        
        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "АдресЭлПочты")]
        public string Email { get; set; }
    }
}
