using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PoA.Mapper.Models.Formats.NoDover
{
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class FullTrustedCodeInfo
    {
        /// <summary>
        /// Коды специально оговоренных полномочий
        /// </summary>
        [XmlElement("ПрОблПолн")]
        public string[] CodeOfTrustedSpecificEmpowered;
    }
}
