/*
 * XmlSerializer model of a SOAP envelope: Envelope is the root, Body sits in the SOAP namespace,
 * and the EncryptedData inside Body is written in the XML Encryption namespace.
 */
using System.Xml.Serialization;
using IxdeTro.Model.Internal.EncryptXmlElements;

namespace IxdeTro.Model.Internal.EncryptSoapElements
{
    /// <summary>
    /// SOAP-конверт, в теле которого лежит документ XML Encryption.
    /// </summary>
    [XmlRoot("Envelope", Namespace = SoapNamespace)]
    public class Envelope
    {
        internal const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

        [XmlElement(Namespace = SoapNamespace)]
        public Body Body { get; set; }
    }

    public class Body
    {
        [XmlElement(Namespace = "http://www.w3.org/2001/04/xmlenc#")]
        public EncryptedData EncryptedData { get; set; }
    }
}
