/*
 * Participant as it appears in an answer. All four values are child elements here, whereas the
 * base Subject carries type and id as attributes.
 */
using System.Xml.Serialization;

namespace ZalneTro.PackageDescription.Xml.Answers
{
    [System.Serializable]
    public class SubjectAnswer
    {
        /// <summary>
        /// Идентификатор субъекта
        /// </summary>
        [XmlElement(ElementName = "идентификатор")]
        public string Id { get; set; }

        /// <summary>
        /// Натуральный идентификатор субъекта
        /// </summary>
        [XmlElement(ElementName = "натуральныйИдентификатор")]
        public string NatId { get; set; }

        /// <summary>
        /// Name element of the participant.
        /// </summary>
        [XmlElement(ElementName = "название")]
        public string Name { get; set; }

        /// <summary>
        /// Type is a child element here, not the "типСубъекта" attribute used by the base Subject.
        /// </summary>
        [XmlElement(ElementName = "тип")]
        public string Type { get; set; }
    }
}
