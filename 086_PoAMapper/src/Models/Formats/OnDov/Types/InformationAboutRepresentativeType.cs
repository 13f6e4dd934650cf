namespace PoA.Mapper.Models.Formats.OnDov.Types
{
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class InformationAboutRepresentativeType {
        
        /// <summary>
        /// Сведения об организации, от имени которой будет действовать физическое лицо, указанное 
        /// в качестве уполномоченного
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("СвОрг")]
        public LegalEntityType LegalPerson {
            get;
            set;
        }
        
        /// <summary>
        /// Сведения о физическом лице, указанном в качестве уполномоченного (документ)
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("СведФизЛ")]
        public IndividualPersonType NaturalPerson {
            get;
            set;
        }
    }
}
