namespace PoA.Mapper.Models.Formats.OnDov.Types
{
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Xml.Serialization.XmlTypeAttribute("ФайлДокумент", AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class OnDovDocument {
        
        /// <summary>
        /// Сведения об учетных данных доверенности
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("УчСвДов")]
        public CommonPoAInfo PoACommonInfo {
            get;
            set;
        }
        
        /// <summary>
        /// Сведения о представляемом
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("СвПредст")]
        public RepresentativeCompanyInfo PredstInfo {
            get;
            set;
        }
        
        /// <summary>
        /// Сведения о доверителе и доверенности
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("СвДовер")]
        public DoverDocInfo DoverInfo {
            get;
            set;
        }
        
        /// <summary>
        /// Сведения об уполномоченном представителе
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("СвУпПред")]
        public PoAYpDocInfo SvYpPrest {
            get;
            set;
        }
        
        /// <summary>
        /// Сведения о лице, удостоверившем доверенность
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Удостов")]
        public PersonThatCertifiedPoA CertPersonInfo {
            get;
            set;
        }
        
        /// <summary>
        /// Код формы по КНД
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("КНД")]
        public string Knd {
            get;
            set;
        }
        
        /// <summary>
        /// Код налогового органа
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("КодНО")]
        public string NoCode {
            get;
            set;
        }
    }
}
