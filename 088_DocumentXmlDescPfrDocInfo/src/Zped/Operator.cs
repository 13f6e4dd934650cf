/*
 * Operator identity in the common namespace: registration number, short name, Inn and Kpp.
 */
using System.Xml.Serialization;

namespace DocumentXmlDesc.PfrDocInfo.Zped
{
    public class Operator
    {
        /// <summary>
        /// GetNumber is written under the same element name that Ul and Ip use for RegNumber.
        /// </summary>
        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "РегНомер")]
        public string GetNumber { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "НаименованиеКраткое")]
        public string ShortName { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "ИНН")]
        public string Inn { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "КПП")]
        public string Kpp { get; set; }
    }
}
