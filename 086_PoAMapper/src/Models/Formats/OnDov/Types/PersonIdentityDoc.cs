namespace PoA.Mapper.Models.Formats.OnDov.Types {
    /// <summary>
    ///     Тип УдЛичнТип
    /// </summary>
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PersonIdentityDoc {

        /// <summary>
        /// Код вида документа
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("КодВидДок")]
        public string CodeOfDocType {
            get;
            set;
        }
        
        /// <summary>
        /// Номер документа, удостоверяющего личность
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("СерНомДок")]
        public string SerialAnNumber {
            get;
            set;
        }
        
        /// <summary>
        /// Дата выдачи документа, удостоверяющего личность
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("ДатаДок")]
        public string DocDate {
            get;
            set;
        }
        
        /// <summary>
        /// Наименование органа, выдавшего паспорт гражданина Российской Федерации
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("ВыдДок")]
        public string DocIssueInspection {
            get;
            set;
        }
        
        /// <summary>
        /// Код подразделения органа, выдавшего паспорт гражданина Российской Федерации
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("КодВыдДок")]
        public string CodeOfDocIssueInspection {
            get;
            set;
        }
    }
}
