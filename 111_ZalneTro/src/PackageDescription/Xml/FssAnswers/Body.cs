/*
 * Maps a SOAP envelope carrying a getResultByIdRequest. Envelope is the root in the SOAP envelope
 * namespace. Body holds the request element in the service namespace and an Id attribute in the
 * WS-Security utility namespace. The request's systemInfo and requestId children are set
 * explicitly to the empty namespace. SystemInfo holds the spec version, software name and software
 * version as child elements.
 */
using System.Xml.Serialization;

namespace ZalneTro.PackageDescription.Xml.FssAnswers
{
    public class Body
    {
        [XmlElement(ElementName = "getResultByIdRequest", Namespace = @"http://ws.fss.ru/services/okvedconfirm")]
        public GetResultByIdRequest GetResultByIdRequest { get; set; }

        [XmlAttribute(Namespace = @"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd")]
        public string Id { get; set; }
    }

    [System.Serializable]
    [XmlRoot(Namespace = @"http://schemas.xmlsoap.org/soap/envelope/")]
    public class Envelope
    {
        /// <summary>
        /// The property has no XmlElement attribute, so its element name comes from the property
        /// name, Body.
        /// </summary>
        public Body Body { get; set; }
    }

    public class GetResultByIdRequest
    {
        [XmlElement("systemInfo", Namespace = "")]
        public SystemInfo SystemInfo { get; set; }

        [XmlElement("requestId", Namespace = "")]
        public string RequestId { get; set; }
    }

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
