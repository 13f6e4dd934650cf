using System.Xml.Serialization;

namespace PoA.Mapper.Models.Formats.OnDovel
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class ФайлДокумент
    {
        
        /// <remarks/>
        public ФайлДокументСвДов СвДов;
        
        /// <remarks/>
        public ФайлДокументСвДоверит СвДоверит;
        
        /// <remarks/>
        public ФайлДокументСвУпПред СвУпПред;
        
        /// <remarks/>
        public PoA.Mapper.Models.Formats.OnDov.Types.FioType Подписант;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ФайлДокументКНД КНД;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string КодНО;
    }
}
