namespace PoA.Mapper.Models.Formats.OnDov.Types {
    /// <summary>
    ///     Тип Руководитель организации
    /// </summary>
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class OrgLeaderType {
        
        /// <summary>
        /// Руководитель организации
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ФИО")]
        public FioType Fio {
            get;
            set;
        }
        
        /// <summary>
        /// ИНН физического лица
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("ИННФЛ")]
        public string InnFl {
            get;
            set;
        }
    }
}
