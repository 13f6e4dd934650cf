using System;
using System.Xml.Serialization;

namespace PoA.Mapper.Models.Formats.OnDovel
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ФайлДокументСвДов
    {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ДатаОкон", typeof(string), IsNullable=false)]
        [System.Xml.Serialization.XmlElementAttribute("СрокДейст", typeof(string), IsNullable=false)]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public string Item;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType ItemElementName;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("КодНОДейст")]
        public string[] КодНОДейст;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string НомДовер;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ДатаНач;
    }
}
