namespace PoA.Mapper.Models.Formats.OnDov.Types {


    /// <summary>
    ///     Тип СвУпПредТип
    /// </summary>
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PoAYpDocInfo {
        
        /// <summary>
        /// Список действий, которые разрешено делать лицу по доверенности
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ПрОблПолн")]
        public string[] TrustedSpecificEmpowered {
            get;
            set;
        }
        
        /// <summary>
        /// Сведения об организации, физическом лице, указанном в качестве уполномоченного
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("СвПред")]
        public InformationAboutRepresentativeType InformationAboutRepresentativePerson {
            get;
            set;
        }
    }
}
