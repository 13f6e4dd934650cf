/*
 * XML shape of the sending software's details: three child elements, specVersion, software and
 * softwareVersion, each read from and written to its string property.
 */
using System.Xml.Serialization;

namespace CommonXmlDecl.SoapDecl.Support
{
    /// <summary>
    /// Сведения о программе, отправившей SOAP-сообщение.
    /// </summary>
    public class SystemInfo
    {
        [XmlElement("specVersion")]
        public string SpecVersion { get; set; }

        [XmlElement("software")]
        public string Software { get; set; }

        [XmlElement("softwareVersion")]
        public string SoftwareVersion { get; set; }
    }
}
