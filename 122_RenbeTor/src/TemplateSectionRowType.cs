/*
 * Row input kind, serialized in XML as one letter: C read-only, F single input, M multiple input.
 */
using System;
using System.Xml.Serialization;

namespace RenbeTor
{
    [Serializable]
    public enum TemplateSectionRowType
    {
        [System.Xml.Serialization.XmlEnumAttribute("C")]
        ReadOnly = 0,
        [System.Xml.Serialization.XmlEnumAttribute("F")]
        SingleInput,
        [System.Xml.Serialization.XmlEnumAttribute("M")]
        MultipleInput,
    }
}
