namespace PoA.Mapper.Models.Formats.OnDov.Types
{
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RepresentativeCompanyInfo {
        
        /// <summary>
        /// Сведения о юридическом лице-доверителе
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("НПЮЛ", typeof(LegalPersonType))]
        [System.Xml.Serialization.XmlElementAttribute("НПФЛ", typeof(IndividualPersonType))]
        public object PredstInfo {
            get;
            set;
        }
    }
}
