/*
 * XML-serializable description root with subject and category child elements; the element names
 * are fixed by attributes, so renaming the properties leaves the XML unchanged.
 */
using System;
using System.Xml.Serialization;

namespace EdoHandler.MessageHandler.Models.Documents
{

    [Serializable]
    [XmlRoot(ElementName = "описание")]
    public class LetterDescription
    {
        [XmlElement(ElementName = "тема")]
        public string Subject { get; set; }

        [XmlElement(ElementName = "категория")]
        public string Category { get; set; }
    }
}
