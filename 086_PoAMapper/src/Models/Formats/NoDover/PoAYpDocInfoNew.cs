using System;
using PoA.Mapper.Models.Formats.OnDov.Types;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PoA.Mapper.Models.Formats.NoDover
{
 
    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class PoAYpDocInfoNew : PoAYpDocInfo
    {
        /// <summary>
        /// Полномочия на передоверие (Специально оговоренные полномочия)
        /// </summary>
        [XmlElement("ПолнДов")]
        public FullTrustedCodeInfo EmpoweredCodeInfo;
    }
}
