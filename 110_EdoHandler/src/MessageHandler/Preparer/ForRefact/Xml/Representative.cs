/*
 * XML mapping of the policyholder: registration number, short name, nested full name, INN and KPP.
 * All elements sit in the same shared namespace, so a document that uses a different namespace
 * leaves these properties null.
 */
using System.Xml.Serialization;

namespace EdoHandler.MessageHandler.Preparer.ForRefact.Xml
{
    public class Representative
    {
        [XmlElement(ElementName = "РегНомер", Namespace = "http://пф.рф/УТ/2017-08-21")]
        public string RegNumber { get; set; }

        [XmlElement(ElementName = "НаименованиеКраткое", Namespace = "http://пф.рф/УТ/2017-08-21")]
        public string ShortName { get; set; }

        [XmlElement(ElementName = "ФИО", Namespace = "http://пф.рф/УТ/2017-08-21")]
        public Fio Fio { get; set; }

        [XmlElement(ElementName = "ИНН", Namespace = "http://пф.рф/УТ/2017-08-21")]
        public string Inn { get; set; }

        [XmlElement(ElementName = "КПП", Namespace = "http://пф.рф/УТ/2017-08-21")]
        public string Kpp { get; set; }
    }
}
