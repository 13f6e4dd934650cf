/*
 * XmlSerializer model of an Application document: common message data, plus one request block for
 * a natural person and one for a legal entity. Every element is qualified with the same namespace,
 * so incoming XML must use that namespace on each element for the properties to bind.
 * XmlSerializer leaves null blocks and null fields out of its output. Dates are plain strings,
 * written and read exactly as given with no format check.
 */
using System;
using System.Xml.Serialization;

namespace Router.Fss.Models
{
    /// <summary>
    /// Holds both request blocks side by side. Nothing in this class requires exactly one of them
    /// to be set.
    /// </summary>
    [XmlRoot(ElementName = "Application", Namespace = "http://www.fss.ru/integration/types/ls/v01")]
    [Serializable]
    public class RequirementApplication
    {
        [XmlElement(ElementName = "CommonDataType", Namespace = "http://www.fss.ru/integration/types/ls/v01")]
        public CommonDataType CommonDataType { get; set; }

        [XmlElement(ElementName = "SvedSostRaschPhysRequest", Namespace = "http://www.fss.ru/integration/types/ls/v01")]
        public SvedSostRaschPhysRequest SvedSostRaschPhysRequest { get; set; }

        [XmlElement(ElementName = "SvedSostRaschJurRequest", Namespace = "http://www.fss.ru/integration/types/ls/v01")]
        public SvedSostRaschJurRequest SvedSostRaschJurRequest { get; set; }
    }

    /// <summary>
    /// When this class is nested, the XmlElement name on the parent property decides the tag.
    /// XmlRoot applies only when the class is serialized on its own, and the same holds for the two
    /// request classes below.
    /// </summary>
    [XmlRoot(ElementName = "CommonDataType", Namespace = "http://www.fss.ru/integration/types/ls/v01")]
    [Serializable]
    public class CommonDataType
    {
        [XmlElement(ElementName = "kpsNum", Namespace = "http://www.fss.ru/integration/types/ls/v01")]
        public string KpsNum { get; set; }

        [XmlElement(ElementName = "dateStart", Namespace = "http://www.fss.ru/integration/types/ls/v01")]
        public string DateStart { get; set; }

        [XmlElement(ElementName = "idMessage", Namespace = "http://www.fss.ru/integration/types/ls/v01")]
        public string IdMessage { get; set; }

        [XmlElement(ElementName = "id", Namespace = "http://www.fss.ru/integration/types/ls/v01")]
        public string Id { get; set; }
    }

    /// <summary>
    /// Identity-document data is split into type, series, number and date, alongside inn and the
    /// three names. Everything is kept as text, so values with leading zeros come through
    /// unchanged.
    /// </summary>
    [XmlRoot(ElementName = "SvedSostRaschPhysRequest", Namespace = "http://www.fss.ru/integration/types/ls/v01")]
    [Serializable]
    public class SvedSostRaschPhysRequest
    {
        [XmlElement(ElementName = "regNum", Namespace = "http://www.fss.ru/integration/types/ls/v01")]
        public string RegNum { get; set; }

        [XmlElement(ElementName = "firstNameCiv", Namespace = "http://www.fss.ru/integration/types/ls/v01")]
        public string FirstNameCiv { get; set; }

        [XmlElement(ElementName = "lastNameCiv", Namespace = "http://www.fss.ru/integration/types/ls/v01")]
        public string LastNameCiv { get; set; }

        [XmlElement(ElementName = "middleNameCiv", Namespace = "http://www.fss.ru/integration/types/ls/v01")]
        public string MiddleNameCiv { get; set; }

        [XmlElement(ElementName = "docDatCiv", Namespace = "http://www.fss.ru/integration/types/ls/v01")]
        public string DocDatCiv { get; set; }

        [XmlElement(ElementName = "inn", Namespace = "http://www.fss.ru/integration/types/ls/v01")]
        public string Inn { get; set; }

        [XmlElement(ElementName = "docTypeCiv", Namespace = "http://www.fss.ru/integration/types/ls/v01")]
        public string DocTypeCiv { get; set; }

        [XmlElement(ElementName = "docSeries", Namespace = "http://www.fss.ru/integration/types/ls/v01")]
        public string DocSeries { get; set; }

        [XmlElement(ElementName = "docNumber", Namespace = "http://www.fss.ru/integration/types/ls/v01")]
        public string DocNumber { get; set; }
    }

    /// <summary>
    /// Counterpart of the person block. It shares only regNum and inn with it, and adds fullName
    /// and kpp.
    /// </summary>
    [XmlRoot(ElementName = "SvedSostRaschJurRequest", Namespace = "http://www.fss.ru/integration/types/ls/v01")]
    [Serializable]
    public class SvedSostRaschJurRequest
    {
        [XmlElement(ElementName = "regNum", Namespace = "http://www.fss.ru/integration/types/ls/v01")]
        public string RegNum { get; set; }

        [XmlElement(ElementName = "fullName", Namespace = "http://www.fss.ru/integration/types/ls/v01")]
        public string FullName { get; set; }

        [XmlElement(ElementName = "inn", Namespace = "http://www.fss.ru/integration/types/ls/v01")]
        public string Inn { get; set; }

        [XmlElement(ElementName = "kpp", Namespace = "http://www.fss.ru/integration/types/ls/v01")]
        public string Kpp { get; set; }
    }
}
