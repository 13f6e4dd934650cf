using System.Xml.Serialization;

namespace ZalneTro.PackageDescription.Xml.Base
{
    /// <summary>
    /// One подпись element of a document. Both attributes are optional, and an absent one stays
    /// null.
    /// </summary>
    [System.Serializable]
    [XmlType]
    public class DigitalSignature
    {
        /// <summary>
        /// Имя файла с подписью
        /// </summary>
        [XmlAttribute(AttributeName = "имяФайла")]
        public string FileName { get; set; }

        /// <summary>
        /// Тип роли
        /// </summary>
        [XmlAttribute(AttributeName = "роль")]
        public string Role { get; set; }
    }
}
