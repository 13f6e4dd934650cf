using System.Xml.Serialization;
using CommonXmlDecl.SoapDecl.Support;

namespace FssXmlDecl.Pvso.PutMessageRequest
{
    /// <summary>
    /// Сообщение СЭДО: само сообщение (message) передаётся в base64.
    /// </summary>
    [XmlType(Namespace = FssNamespacesDataStore.SedoTypes)]
    public class PutMessageRequest
    {
        [XmlElement("systemInfo")]
        public SystemInfo SystemInfo { get; set; }

        [XmlElement("interactionType")]
        public int InteractionType { get; set; }

        [XmlElement("messageType")]
        public int MessageType { get; set; }

        [XmlElement("recipientId")]
        public string RecipientId { get; set; }

        [XmlElement("message")]
        public string Message { get; set; }
    }

    /// <summary>
    /// Типы взаимодействия (interactionType).
    /// </summary>
    public static class TypeOfInteraction
    {
        public const int Pvso = 2;
    }

    /// <summary>
    /// Типы сообщений (messageType) ответов страхователя.
    /// </summary>
    public static class TypeOfMessageRequest
    {
        public const int ProofOfReading = 6;
    }
}
