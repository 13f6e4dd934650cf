/*
 * Two XML-serializable shapes of the same error root element: DefaultErrorDesc maps only the
 * description, while RpnErrorDesc also maps an error code and an additional-data element. Both
 * roots use an empty namespace and IsNullable false, so a null root is not written as an xsi:nil
 * element.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace EdoHandler.MessageHandler.Models.ErrorTransactions
{
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false, ElementName = "ошибка")]
    public class DefaultErrorDesc
    {
        [XmlElement(ElementName = "описание")]
        public string ErrorDesc { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false, ElementName = "ошибка")]
    public class RpnErrorDesc
    {
        [XmlElement(ElementName = "кодОшибки")]
        public string ErrorCode { get; set; }

        [XmlElement(ElementName = "описание")]
        public string Description { get; set; }

        [XmlElement(ElementName = "ДопСв")]
        public string AdditionalData { get; set; }

    }
}
