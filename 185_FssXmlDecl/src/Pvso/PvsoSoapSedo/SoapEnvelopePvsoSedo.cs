/*
 * Maps the SOAP 1.1 envelope of a getMessageResponse. Body holds getMessageResponse, which holds
 * result with the message fields, both in the SEDO types namespace. When reading, XmlSerializer
 * leaves a reference property null if its element is absent.
 */
using System;
using System.Xml.Serialization;
using CommonXmlDecl.SoapDecl.Support;

namespace FssXmlDecl.Pvso.PvsoSoapSedo
{
    /// <summary>
    /// SOAP-конверт входящего сообщения СЭДО: сообщение (message) в base64 и его реквизиты.
    /// </summary>
    [XmlRoot("Envelope", Namespace = SoapNamespacesDataStore.Soap11)]
    public class SoapEnvelopePvsoSedo
    {
        [XmlElement("Body")]
        public SoapBodyPvsoSedo Body { get; set; }
    }

    public class SoapBodyPvsoSedo
    {
        [XmlElement("getMessageResponse", Namespace = FssNamespacesDataStore.SedoTypes)]
        public SedoMessage SedoMessage { get; set; }
    }

    [XmlType(Namespace = FssNamespacesDataStore.SedoTypes)]
    public class SedoMessage
    {
        [XmlElement("result")]
        public SedoMessageResult Result { get; set; }
    }

    [XmlType(Namespace = FssNamespacesDataStore.SedoTypes)]
    public class SedoMessageResult
    {
        [XmlElement("uuid")]
        public string Uuid { get; set; }

        /// <summary>
        /// A missing messageType element leaves 0.
        /// </summary>
        [XmlElement("messageType")]
        public int MessageType { get; set; }

        /// <summary>
        /// Because this is nullable, a missing messageDate element stays null rather than
        /// DateTime.MinValue; when present, the text must be an xs:dateTime value.
        /// </summary>
        [XmlElement("messageDate")]
        public DateTime? MessageDate { get; set; }

        [XmlElement("recipientId")]
        public string RecipientId { get; set; }

        /// <summary>
        /// Read as xs:boolean text such as "true" or "false"; an absent element gives false.
        /// </summary>
        [XmlElement("needConfirm")]
        public bool NeedConfirm { get; set; }

        [XmlElement("message")]
        public string Message { get; set; }
    }
}
