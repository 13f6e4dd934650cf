using PoA.Mapper.Models.Formats.OnDov.Types;

namespace PoA.Mapper.Models.Formats.NoDover
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false, ElementName = "Документ")]
    public class NoDover503
    {
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "УчСвДов")]
        public CommonPoAInfo PoACommonInfo { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "СвПредст")]
        public RepresentativeCompanyInfo PredstInfo { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "СвДовер")]
        public DoverDocInfo DoverInfo { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "СвУпПред")]
        public PoAYpDocInfoNew SvYpPrest { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "Удостов")]
        public PersonThatCertifiedPoA CertPersonInfo { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "КНД")]
        public string Knd { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "КодНО")]
        public string NoCode { get; set; }
    }
}
