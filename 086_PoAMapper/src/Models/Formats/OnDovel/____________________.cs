using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PoA.Mapper.Models.Formats.OnDovel
{
    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ФайлДокументСвУпПред
    {
        [XmlElement("ПрОблПолн")]
        public string[] ПрОблПолн;

        public ФайлДокументСвУпПредСвПред СвПред;
    }
}
