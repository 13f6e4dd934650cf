/*
 * Holds either a legal-entity or a sole-proprietor policyholder. Whichever one is null writes no
 * element.
 */
using System.Xml.Serialization;
using DocumentXmlDesc.PfrDocInfo.Common;

namespace DocumentXmlDesc.PfrDocInfo.Upup
{
    public class Policyholder
    {
        [XmlElement(ElementName = "ЮЛ")]
        public Ul PolicyholderUl { get; set; }

        [XmlElement(ElementName = "ИП")]
        public Ip PolicyholderIp { get; set; }
    }
}
