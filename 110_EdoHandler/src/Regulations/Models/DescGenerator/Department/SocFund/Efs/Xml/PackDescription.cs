/*
 * Describes one pack inside the SocFund description XML and is used as an item of
 * SocFundDescriptionDesc.PackDescriptions.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace EdoHandler.Regulations.Models.DescGenerator.Department.SocFund.Efs.Xml
{
    /// <summary>
    /// Класс, содержащий информацию о пачке отправления ЕФС-1
    /// </summary>
    public class PackDescription
    {
        [XmlElement(ElementName = "идентификаторДокумента")]
        public string DocId { get; set; }

        [XmlElement(ElementName = "имяФайла")]
        public string FileName { get; set; }

        /// <summary>
        /// The list is wrapped in one container element with one item element per report. A null
        /// list writes no container.
        /// </summary>
        [XmlArray(ElementName = "описаниеОтчета")]
        [XmlArrayItem(ElementName = "Отчет")]
        public List<ReportDescription> PackDescriptions { get; set; }
    }
}
