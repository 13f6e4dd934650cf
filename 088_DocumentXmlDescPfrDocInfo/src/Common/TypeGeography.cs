/*
 * Name and abbreviation pair that Address uses for each geographic level, from Region to Street.
 */
using System.Xml.Serialization;

namespace DocumentXmlDesc.PfrDocInfo.Common
{
    public class TypeGeography
    {
        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Название")]
        public string Name { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Сокращение")]
        public string Abbreviation { get; set; }
    }
}
