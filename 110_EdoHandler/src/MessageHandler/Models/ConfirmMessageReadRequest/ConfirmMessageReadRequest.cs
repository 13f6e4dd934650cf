/*
 * XML-serializable request whose root element is written in a fixed namespace and holds one uuids
 * element wrapping a single uuid string.
 */
using System;
using System.Xml.Serialization;

namespace EdoHandler.MessageHandler.Models.ConfirmMessageReadRequest
{
    [Serializable]
    [XmlRoot(
        ElementName = "confirmMessageReadRequest",
        Namespace = "http://www.fss.ru/integration/types/sedo/arm/v01")]
    public class ConfirmMessageReadRequest
    {
        /// <summary>
        /// The empty namespace writes uuids unqualified instead of letting it take the root
        /// element's namespace.
        /// </summary>
        [XmlElement(ElementName = "uuids", Namespace = "")]
        public Uuids Uuids { get; set; }
    }

    public class Uuids
    {
        [XmlElement(ElementName = "uuid")] public string Uuid { get; set; }
    }
}
