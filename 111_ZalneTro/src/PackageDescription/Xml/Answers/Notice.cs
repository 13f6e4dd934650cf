/*
 * Root "извещение" element of a notice, wrapping one "посылка" package answer.
 */
using System.Xml.Serialization;

namespace ZalneTro.PackageDescription.Xml.Answers
{
    [System.Serializable]
    [XmlRoot(ElementName = "извещение")]
    public class Notice
    {
        [XmlElement(ElementName = "посылка")]
        public PackageAnswer PackageAnswer { get; set; }
    }
}
