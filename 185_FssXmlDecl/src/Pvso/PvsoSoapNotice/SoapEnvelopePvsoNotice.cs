/*
 * Maps a SOAP 1.1 envelope whose Body holds a PVSO notice; no header is mapped.
 */
using System.Xml.Serialization;
using CommonXmlDecl.SoapDecl.Support;
using FssXmlDecl.NoticeXml;

namespace FssXmlDecl.Pvso.PvsoSoapNotice
{
    /// <summary>
    /// SOAP-конверт с извещением ПВСО в теле.
    /// </summary>
    [XmlRoot("Envelope", Namespace = SoapNamespacesDataStore.Soap11)]
    public class SoapEnvelopePvsoNotice
    {
        [XmlElement("Body")]
        public SoapBodyPvsoNotice Body { get; set; }
    }

    public class SoapBodyPvsoNotice
    {
        /// <summary>
        /// The empty namespace keeps the notice element unqualified, which matches Notice's own
        /// root declaration.
        /// </summary>
        [XmlElement("notice", Namespace = "")]
        public Notice Notice { get; set; }
    }
}
