/*
 * XML-serializable full name of a person, with its three parts in one shared namespace.
 */
using System.Xml.Serialization;

namespace EdoHandler.MessageHandler.Preparer.ForRefact.Xml
{
    public class Fio
    {
        [XmlElement(ElementName = "Фамилия", Namespace = "http://пф.рф/УТ/2017-08-21")]
        public string LastName { get; set; }

        [XmlElement(ElementName = "Имя", Namespace = "http://пф.рф/УТ/2017-08-21")]
        public string FirstName { get; set; }

        [XmlElement(ElementName = "Отчество", Namespace = "http://пф.рф/УТ/2017-08-21")]
        public string Patronymic { get; set; }
    }
}
