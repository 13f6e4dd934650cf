namespace PoA.Mapper.Models.Formats.OnDov.Types {
    /// <summary>
    ///     Тип ЮЛТип
    /// </summary>
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LegalPersonType : LegalEntityType {
        
        /// <summary>
        /// Руководитель организации
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("СвРукОрг")]
        public OrgLeaderType OrgLeader {
            get;
            set;
        }
    }
}
