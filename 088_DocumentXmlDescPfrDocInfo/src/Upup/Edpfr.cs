/*
 * Root element that can carry an Upup document, an Uprup document and service information. Any of
 * them left null is omitted.
 */
using System.Xml.Serialization;
using DocumentXmlDesc.PfrDocInfo.Common;
using DocumentXmlDesc.PfrDocInfo.Upup.Uprup;

namespace DocumentXmlDesc.PfrDocInfo.Upup
{
    [XmlRoot(Namespace = "http://пф.рф/УПУП/2020-02-03", ElementName = "ЭДПФР")]
    public class Edpfr
    {
        [XmlElement(ElementName = "УПУП")]
        public Upup DocumentUpup { get; set; }
        
        /// <summary>
        /// The name is qualified because Uprup is both a namespace and a class name here.
        /// </summary>
        [XmlElement(ElementName = "УПРУП")]
        public Uprup.Uprup DocumentUprup { get; set; }

        [XmlElement(ElementName = "СлужебнаяИнформация")]
        public ServiceInformation ServiceInformation { get; set; }
    }
}
