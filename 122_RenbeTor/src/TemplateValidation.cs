/*
 * Template validation policy, serialized in XML as the lower-case words always, prompt and skip.
 */
using System;
using System.Xml.Serialization;

namespace RenbeTor
{
    [Serializable]
    public enum TemplateValidation
    {
        [System.Xml.Serialization.XmlEnumAttribute("always")]
        Always,
        [System.Xml.Serialization.XmlEnumAttribute("prompt")]
        Prompt,
        [System.Xml.Serialization.XmlEnumAttribute("skip")]
        Skip,
    }
}
