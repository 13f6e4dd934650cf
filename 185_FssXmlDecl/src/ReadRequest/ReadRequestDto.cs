using System.Xml.Serialization;

namespace FssXmlDecl.ReadRequest
{
    /// <summary>
    /// Подтверждение прочтения: перечень uuid прочитанных сообщений.
    /// </summary>
    [XmlRoot("readRequest", Namespace = FssNamespacesDataStore.SedoArmTypes)]
    public class ReadRequestDto
    {
        [XmlElement("uuid")]
        public string[] Uuids { get; set; }
    }
}
