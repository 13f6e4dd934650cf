/*
 * XML mapping of the operator's registration number and short name, both in the shared namespace.
 */
using System.Xml.Serialization;

namespace EdoHandler.MessageHandler.Preparer.ForRefact.Xml
{
    public class PackageInventoryOperator
    {
        [XmlElement(ElementName = "РегНомер", Namespace = "http://пф.рф/УТ/2017-08-21")]
        public string RegNumber { get; set; }

        [XmlElement(ElementName = "НаименованиеКраткое", Namespace = "http://пф.рф/УТ/2017-08-21")]
        public string ShortName { get; set; }
    }
}
