/*
 * Root of the Rosstat report description XML. The form name and identifier are nested in a child
 * element through FormInfo, while the year, period and report fields are plain child elements.
 */
using System.Xml.Serialization;

namespace EdoHandler.Regulations.Models.DescGenerator.Department.Stat.Report.Xml
{
    /// <summary>
    /// Класс, который позволяет сериализовать файл-дескриптор для документов Росстата, отправляемый в качестве дополнительного документа к отчету
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false, ElementName = "описаниеОтчета")]
    public partial class StatReportDesc
    {
        /// <summary>
        /// Property order sets element order, because XmlSerializer writes elements in declaration
        /// order when no Order is given.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "форма")]
        public FormInfo FormInfo { get; set; }
        /// <summary>
        /// Year has no matching field in StatReportSupportDescription.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="Год")]
        public string Year { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "типПериода")]
        public string PeriodType { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "номерПериода")]
        public string PeriodNumber { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(ElementName ="видОтчета")]
        public string ReportType { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "номерОтчета")]
        public string ReportNumber { get; set; }
    }
}
