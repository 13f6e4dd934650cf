/*
 * Maps payer details onto one XML element. The program version becomes a child element, while KPP,
 * INN and name become attributes of that same element.
 */
using System.Xml.Serialization;

namespace EdoHandler.Regulations.Models.DescGenerator.Department.Rpn.Report.Xml
{
    /// <summary>
    /// Класс, содержащий информацию о плательщике (важно: можно установить лишь информацию об ИНН, КПП и наименовании)
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class TaxPayerInfo
    {
        [System.Xml.Serialization.XmlElementAttribute(ElementName="ВерсПрог")]
        public string ProgramVersion { get; set; }
        /// <summary>
        /// XmlSerializer omits attributes whose value is null, so a null KPP drops the attribute
        /// instead of writing it empty.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="КПП")]
        public string Kpp { get; set; }
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "ИНН")]
        public string Inn { get; set; }
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "Наименование")]
        public string Name { get; set; }
    }
}
