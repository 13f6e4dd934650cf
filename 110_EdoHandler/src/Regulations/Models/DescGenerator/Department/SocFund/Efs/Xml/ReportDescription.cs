using System.Xml.Serialization;

namespace EdoHandler.Regulations.Models.DescGenerator.Department.SocFund.Efs.Xml
{
    /// <summary>
    /// Класс, содержащий информацию о отчёте ЕФС-1
    /// </summary>
    public class ReportDescription
    {
        /// <summary>
        /// Раздел
        /// </summary>
        [XmlElement(ElementName = "Раздел")]
        public string Section { get; set; }

        /// <summary>
        /// Подраздел
        /// </summary>
        [XmlElement(ElementName = "Подраздел")]
        public string SubSection { get; set; }

        /// <summary>
        /// Период
        /// </summary>
        [XmlElement(ElementName = "Период")]
        public string Period { get; set; }

        /// <summary>
        /// Тип корректировки
        /// </summary>
        [XmlElement(ElementName = "Корректировка")]
        public string CorrectionType { get; set; }

        /// <summary>
        /// Сокращённое название формы
        /// </summary>
        [XmlElement(ElementName = "Форма")]
        public string FormShortName { get; set; }

        /// <summary>
        /// Год
        /// </summary>
        [XmlElement(ElementName = "Год")]
        public string Year { get; set; }

        /// <summary>
        /// Тип сведений
        /// </summary>
        [XmlElement(ElementName = "ТипСведений")]
        public string TypeDescription { get; set; }
    }
}
