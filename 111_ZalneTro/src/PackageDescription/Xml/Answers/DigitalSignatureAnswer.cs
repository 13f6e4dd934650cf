using System.Xml.Serialization;

namespace ZalneTro.PackageDescription.Xml.Answers
{
    /// <summary>
    /// Inline signature: the element text is the signature data itself, and the role is an
    /// attribute.
    /// </summary>
    [System.Serializable]
    public class DigitalSignatureAnswer
    {
        /// <summary>
        /// Тип роли
        /// </summary>
        [XmlAttribute(AttributeName = "роль")]
        public string Role { get; set; }

        /// <summary>
        /// Текст подписи данных
        /// </summary>
        [XmlText]
        public string DigitalSignature { get; set; }
    }
}
