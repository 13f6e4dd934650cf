/*
 * Package section of a notice, mapping the sender, receiver and documents child elements onto
 * answer types.
 */
using System.Xml.Serialization;

namespace ZalneTro.PackageDescription.Xml.Answers
{
    [System.Serializable]
    public class PackageAnswer
    {
        [XmlElement(ElementName = "отправитель")]
        public SubjectAnswer SenderAnswer { get; set; }

        [XmlElement(ElementName = "получатель")]
        public SubjectAnswer ReciverAnswer { get; set; }

        [XmlElement(ElementName = "документы")]
        public DocumentsAnswer DocumentAnswers { get; set; }
    }
}
