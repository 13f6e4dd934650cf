using System.Xml.Serialization;

namespace EdoHandler.Regulations.Models.DescGenerator.Department.Rpn.Report.Xml
{
    /// <summary>
    /// Класс, описывающий дополнительную информацию для отчета РПН (может быть несколько таких классов в файле-дескрипторе)
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class SupportInfo
    {
        /// <summary>
        /// Информация о плательщике
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="СвНП")]
        public TaxPayerInfo TaxPayerInfo { get; set; }
    }
}
