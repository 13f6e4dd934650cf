using System.Xml.Serialization;
using CommonXmlDecl.SoapDecl.Support;

namespace FssXmlDecl.ReqMes
{
    /// <summary>
    /// SOAP-конверт запроса сообщений: нужен только Id тела, на который ссылается подпись.
    /// </summary>
    [XmlRoot("Envelope", Namespace = SoapNamespacesDataStore.Soap11)]
    public class ReqMesEnvelope
    {
        [XmlElement("Body")]
        public ReqMesBody Body { get; set; }
    }

    public class ReqMesBody
    {
        [XmlAttribute("Id", Namespace = SoapNamespacesDataStore.WsSecurityUtility)]
        public string Id { get; set; }
    }
}
