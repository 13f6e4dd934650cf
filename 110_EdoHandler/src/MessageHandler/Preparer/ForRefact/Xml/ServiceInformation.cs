/*
 * XML mapping of the service block: a GUID and a date-time, both kept as raw strings without
 * parsing.
 */
using System.Xml.Serialization;

namespace EdoHandler.MessageHandler.Preparer.ForRefact.Xml
{
    public class ServiceInformation
    {
        [XmlElement(ElementName = "GUID", Namespace = "http://пф.рф/АФ/2017-08-21")]
        public string Guid { get; set; }

        [XmlElement(ElementName = "ДатаВремя", Namespace = "http://пф.рф/АФ/2017-08-21")]
        public string DataTime { get; set; }
    }
}
