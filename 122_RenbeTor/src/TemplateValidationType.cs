/*
 * Chooses which content validator a cell gets, serialized as the digits 0 to 5.
 * ValueContainer.AssertInitialized maps every type except None to its own validator. None adds
 * only the format check.
 */
using System;
using System.Xml.Serialization;

namespace RenbeTor
{
    [Serializable]
    public enum TemplateValidationType
    {
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        None = 0,
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Dictionary, 
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        VldRange,
        [System.Xml.Serialization.XmlEnumAttribute("3")]
        VldEnum,
        [System.Xml.Serialization.XmlEnumAttribute("4")]
        VldApplication,
        [System.Xml.Serialization.XmlEnumAttribute("5")]
        VldFilter,
    }
}
