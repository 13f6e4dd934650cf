using System.Xml.Serialization;

namespace EdoHandler.Regulations.Models.DescGenerator.Department.Rpn.Report.Xml
{
    /// <summary>
    /// Класс, содержащий информацию о дополнительном документе для отправки в РПН (описание)
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "описаниеОтчета", Namespace = "", IsNullable = false)]
    public partial class RpnReportDesc
    {
        /// <summary>
        /// Имя формы
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "имяФормы")]
        public string FormName { get; set; }

        /// <summary>
        /// Год
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "Год")]
        public string Year { get; set; }

        /// <summary>
        /// Период
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "Период")]
        public string Period { get; set; }

        /// <summary>
        /// Дополнительная информация (может быть так же null!)
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "ДопСв")]
        public SupportInfo SupportInfo { get; set; }
    }
}
