namespace PoA.Mapper.Models.Formats.OnDov.Types {
    /// <summary>
    ///     Тип УдостовТип
    /// </summary>
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PersonThatCertifiedPoA {
        
        /// <summary>
        /// Сведения об организации
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("СвОрган")]
        public LegalEntityType LegalPerson {
            get;
            set;
        }
        
        /// <summary>
        /// Сведения о физическом лице, удостоверившем доверенность
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("СвФизЛиц")]
        public OrgLeaderType NaturalPerson {
            get;
            set;
        }
    }
}
