using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using PoA.Mapper.Models.Formats.OnDov.Types;
using System.Xml.Serialization;

namespace PoA.Mapper.Models.Formats.OnDovel
{
    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ФайлДокументСвУпПредСвПредСведФизЛ
    {
        public FioType ФИО;

        public PersonIdentityDoc УдЛичн;

        [XmlAttribute()]
        public string ИННФЛ;

        [XmlAttribute()]
        public string ОГРНИП;

        [XmlAttribute()]
        public string СНИЛС;

        [XmlAttribute()]
        public string Гражданство;

        [XmlAttribute()]
        public string ДатаРожд;
    }
}
