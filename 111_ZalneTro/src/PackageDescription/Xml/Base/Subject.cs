/*
 * Participant element with subject type and id as attributes. Package<T> uses it for all five
 * participant roles.
 */
using System.Xml.Serialization;

namespace ZalneTro.PackageDescription.Xml.Base
{
    [System.Serializable]
    public class Subject
    {
        /// <summary>
        /// Тип субъекта
        /// </summary>
        [XmlAttribute(AttributeName = "типСубъекта")]
        public string Type { get; set; }

        /// <summary>
        /// Идентификатор субъекта
        /// </summary>
        [XmlAttribute(AttributeName = "идентификаторСубъекта")]
        public string Id { get; set; }
    }
}
