/*
 * Generic root element, closed for serialization as for example Edpfr<Uprup>, which always writes
 * Document under one fixed element name.
 */
using System.Xml.Serialization;
using DocumentXmlDesc.PfrDocInfo.Common;

namespace DocumentXmlDesc.PfrDocInfo.Upup.Uprup
{
    [XmlRoot(Namespace = "http://пф.рф/УПРУП/2020-02-03", ElementName = "ЭДПФР")]
    public class Edpfr<T> : EdpfrCommon
    {
        [XmlElement(ElementName = "УПРУП")]
        public T Document { get; set; }
    }
}
