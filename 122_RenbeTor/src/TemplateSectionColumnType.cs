/*
 * Column kind of a template section, serialized in XML as one letter: B header, Z value, S
 * specific, V view.
 */
using System;
using System.Xml.Serialization;

namespace RenbeTor
{
    [Serializable]
    public enum TemplateSectionColumnType
    {
        [System.Xml.Serialization.XmlEnumAttribute("B")] Header, // Header
        [System.Xml.Serialization.XmlEnumAttribute("Z")] Value,  // Value
        [System.Xml.Serialization.XmlEnumAttribute("S")] Specific, // Specific
        [System.Xml.Serialization.XmlEnumAttribute("V")] View, // View
    }
}
