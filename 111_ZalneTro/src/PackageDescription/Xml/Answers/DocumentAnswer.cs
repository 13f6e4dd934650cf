/*
 * Describes one document entry of an answer: type and id attributes plus at most one signature
 * element.
 */
using System.Xml.Serialization;

namespace ZalneTro.PackageDescription.Xml.Answers
{
    [System.Serializable]
    public class DocumentAnswer
    {
        [XmlAttribute(AttributeName = "типДокумента")]
        public string DocType { get; set; }

        [XmlAttribute(AttributeName = "идентификаторДокумента")]
        public string IdDoc { get; set; }

        /// <summary>
        /// This is a single element, unlike the base Document, which collects repeated signatures
        /// into a list.
        /// </summary>
        [XmlElement(ElementName = "подпись")]
        public DigitalSignatureAnswer DigitalSignature { get; set; }
    }
}
