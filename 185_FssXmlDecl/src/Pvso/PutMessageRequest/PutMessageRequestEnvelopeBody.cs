/*
 * Maps the outgoing SOAP 1.1 envelope that carries a putMessageRequest. It has a Header element
 * and a Body whose Id attribute lies in the WS-Security utility namespace.
 */
using System.Xml.Serialization;
using CommonXmlDecl.SoapDecl.Support;

namespace FssXmlDecl.Pvso.PutMessageRequest
{
    /// <summary>
    /// SOAP-конверт с putMessageRequest. Id тела конверта - ссылка подписи WS-Security.
    /// </summary>
    [XmlRoot("Envelope", Namespace = SoapNamespacesDataStore.Soap11)]
    public class PutMessageRequestEnvelopeBody
    {
        [XmlElement("Header")]
        public EnvelopeHeader Header { get; set; }

        [XmlElement("Body")]
        public PutMessageRequestBody Body { get; set; }
    }

    /// <summary>
    /// It has no members, so when set it is written as an empty Header element; when null it is
    /// left out.
    /// </summary>
    public class EnvelopeHeader
    {
    }

    public class PutMessageRequestBody
    {
        [XmlAttribute("Id", Namespace = SoapNamespacesDataStore.WsSecurityUtility)]
        public string Id { get; set; }

        /// <summary>
        /// Written as putMessageRequest in the SEDO types namespace, the same namespace that its
        /// own XmlType names.
        /// </summary>
        [XmlElement("putMessageRequest", Namespace = FssNamespacesDataStore.SedoTypes)]
        public PutMessageRequest PutMessageRequest { get; set; }
    }
}
