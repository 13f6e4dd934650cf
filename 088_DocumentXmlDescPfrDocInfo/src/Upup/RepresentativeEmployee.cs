/*
 * Employee acting as representative, serialized as a nested Fio plus a position string in the
 * common namespace.
 */
using System.Xml.Serialization;
using DocumentXmlDesc.PfrDocInfo.Common;

namespace DocumentXmlDesc.PfrDocInfo.Upup
{
    public class RepresentativeEmployee
    {
        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "ФИО")]
        public Fio Fio { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Должность")]
        public string Position { get; set; }
    }
}
