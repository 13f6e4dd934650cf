using System.Xml.Serialization;

namespace FssXmlDecl
{
    /// <summary>
    /// Описание ошибки из уведомления об ошибке ФСС.
    /// </summary>
    [XmlRoot("ошибка", Namespace = "")]
    public class FssErrorDesc
    {
        [XmlElement("описание")]
        public string ErrorDesc { get; set; }
    }
}
