/*
 * XML description root with a single subject element, written under fixed element names.
 */
using System.Xml.Serialization;

namespace EdoHandler.MessageHandler.Models.Unformal
{
    [XmlRoot(ElementName = "описание")]
    public class UnformalDocDescription
    {
        [XmlElement(ElementName = "тема")]
        public string Subject { get; set; }
    }
}
