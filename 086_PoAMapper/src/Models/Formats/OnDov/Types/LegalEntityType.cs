namespace PoA.Mapper.Models.Formats.OnDov.Types {
    /// <summary>
    ///     Тип Основной
    /// </summary>
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LegalEntityType {
        
        /// <summary>
        /// Полное наименование организации на русском языке, включая организационно-правовую 
        /// форму
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("НаимОрг")]
        public string OrgName {
            get;
            set;
        }
        
        /// <summary>
        /// Идентификационный номер налогоплательщика
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("ИННЮЛ")]
        public string InnLegal {
            get;
            set;
        }
        
        /// <summary>
        /// Код причины постановки на учет
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("КПП")]
        public string Kpp {
            get;
            set;
        }
        
        /// <summary>
        /// Основной государственный регистрационный номер юридического лица
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("ОГРН")]
        public string Ogrn {
            get;
            set;
        }
    }
}
