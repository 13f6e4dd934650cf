namespace PoA.Mapper.Models.Formats.OnDov.Types {
    /// <summary>
    ///     Тип СвЮЛФЛТип
    /// </summary>
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SvPoAFlOrLegalType {
        
        /// <summary>
        /// Сведения о юридическом лице
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ЮЛ")]
        public LegalPersonType Legal {
            get;
            set;
        }
        
        /// <summary>
        /// Сведения о физическом лице
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ФЛ")]
        public IndividualPersonType IndividualPerson {
            get;
            set;
        }
    }
}
