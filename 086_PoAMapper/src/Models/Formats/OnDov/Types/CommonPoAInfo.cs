namespace PoA.Mapper.Models.Formats.OnDov.Types
{
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CommonPoAInfo {
        
        /// <summary>
        /// Нормативный идентификатор доверенности (указывается номер (номер регистрации) 
        /// доверенности)
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("НомДовер")]
        public string PoANumber {
            get;
            set;
        }
        
        /// <summary>
        /// Дата выдачи доверенности. Указывается в формате ДД.ММ.ГГГГ. Равна дате, указанной в 
        /// доверенности
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("ДатаНач")]
        public string DateOfStart {
            get;
            set;
        }
        
        /// <summary>
        /// Дата окончания периода времени, в течение которого лицо, указанное в качестве 
        /// уполномоченного, имеет право действовать от имени представляемого. Указывается в 
        /// формате ДД.ММ.ГГГГ. Равна дате, указанной в доверенности
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("ДатаОкон")]
        public string DateOfEnd {
            get;
            set;
        }
    }
}
