using System;
using System.Xml.Serialization;

namespace PoA.Mapper.Models.Formats.OnDovel
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ФайлДокументСвДоверитНПЮЛЛицоБезДов
    {
        
        /// <remarks/>
        public СвОргТип СвОрг;
        
        /// <remarks/>
        public ФайлДокументСвДоверитНПЮЛЛицоБезДовСвФЛ СвФЛ;
    }
}
