namespace PoA.Mapper.Models.Formats.OnDov.Types {
    /// <summary>
    ///     Тип ИндивидуальноеПредпринимательТип
    /// </summary>
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class IndividualPersonType {
        
        /// <summary>
        /// Сведения о представляемом предпринимателе
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ФИО")]
        public FioType Fio {
            get;
            set;
        }
        
        /// <summary>
        /// Данные документа, удостоверяющего личность
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("УдЛичн")]
        public PersonIdentityDoc IdentityDoc {
            get;
            set;
        }
        
        /// <summary>
        /// ИНН физического лица, зарегистрированного в качестве индивидуального предпринимателя
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("ИННФЛ")]
        public string InnFl {
            get;
            set;
        }
        
        /// <summary>
        /// основной государственный регистрационный номер индивидуального предпринимателя
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("ОГРНИП")]
        public string OgrnFl {
            get;
            set;
        }
        
        /// <summary>
        /// Информация о гражданстве физического лица
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("Гражданство")]
        public string Citizenship {
            get;
            set;
        }
        
        /// <summary>
        /// Дата рождения физического лица
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("ДатаРожд")]
        public string DateOfBirth {
            get;
            set;
        }
    }
}
