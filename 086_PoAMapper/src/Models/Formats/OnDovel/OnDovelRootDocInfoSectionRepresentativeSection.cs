using System;
using System.Xml.Serialization;

namespace PoA.Mapper.Models.Formats.OnDovel
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ФайлДокументСвДоверит
    {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ИО", typeof(ФайлДокументСвДоверитИО))]
        [System.Xml.Serialization.XmlElementAttribute("НПФЛ", typeof(ФайлДокументСвДоверитНПФЛ))]
        [System.Xml.Serialization.XmlElementAttribute("НПЮЛ", typeof(ФайлДокументСвДоверитНПЮЛ))]
        public object Item;
    }
}
