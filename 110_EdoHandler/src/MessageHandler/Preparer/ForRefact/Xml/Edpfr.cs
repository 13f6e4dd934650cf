/*
 * XML serialization root for the ЭДПФР document, holding the ОСП package description and the
 * service information.
 */
using System.Xml.Serialization;

namespace EdoHandler.MessageHandler.Preparer.ForRefact.Xml
{
    [XmlRoot(ElementName = "ЭДПФР", Namespace = "http://пф.рф/ОСП/2019-11-14")]
    public class Edpfr
    {
        [XmlElement(ElementName = "ОСП")]
        public Osp Osp { get; set; }

        [XmlElement(ElementName = "СлужебнаяИнформация")]
        public ServiceInformation ServiceInformation { get; set; }
    }
}
