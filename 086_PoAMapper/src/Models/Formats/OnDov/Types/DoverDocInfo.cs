namespace PoA.Mapper.Models.Formats.OnDov.Types
{
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DoverDocInfo {
        
        /// <summary>
        /// Сведения о лице, выдавшем доверенность, отражаемые в документе
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("СвЮЛФЛ")]
        public SvPoAFlOrLegalType FlOrLegalInfo {
            get;
            set;
        }
        
        /// <summary>
        /// Признак доверителя
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("ПрДов")]
        public int AgencyFlag {
            get;
            set;
        }
    }
}
