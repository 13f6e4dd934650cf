/*
 * Input kind of a template element, written in XML as 0, 1 or 2; ValueContainer marks a cell
 * mandatory when it is Mandatory.
 */
using System;
using System.Xml.Serialization;

namespace RenbeTor
{
    [Serializable]
    public enum TemplateInputType
    {
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        ReadOnly = 0,
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Mandatory,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Optional,
    }
}
