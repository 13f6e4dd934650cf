/*
 * Maps the description file of an FSS subscription package: an unqualified <описание> root with
 * the type, the form name and the insurer's registration number as child elements.
 */
using System.Xml.Serialization;

namespace FssXmlDecl.SubNoticeFss
{
    /// <summary>
    /// Файл описания (документ "Описание") пакета подписки ФСС.
    /// </summary>
    [XmlRoot("описание", Namespace = "")]
    public class SubNoticeFssDesc
    {
        [XmlElement("Тип")]
        public string Type { get; set; }

        [XmlElement("НаименованиеФормы")]
        public string FormName { get; set; }

        [XmlElement("РегНомерСтрахователя")]
        public string Rns { get; set; }
    }
}
