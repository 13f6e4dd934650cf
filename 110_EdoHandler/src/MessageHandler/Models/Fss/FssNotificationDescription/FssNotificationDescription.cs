/*
 * XML-serializable description root mapping a type, a form name, a registration number and a
 * message date; the date is nullable, so it stays null when its element is absent.
 */
using System;
using System.Xml.Serialization;

namespace EdoHandler.MessageHandler.Models.Fss.FssNotificationDescription
{
    [Serializable]
    [XmlRoot(ElementName = "описание")]
    public class FssNotificationDescription
    {
        [XmlElement(ElementName = "Тип")]
        public string Type { get; set; }

        [XmlElement(ElementName = "НаименованиеФормы")]
        public string NameForm { get; set; }

        [XmlElement(ElementName = "РегНомерСтрахователя")]
        public string RegNo { get; set; }

        [XmlElement(ElementName = "ДатаСообщения")]
        public DateTime? Date { get; set; }
    }
}
