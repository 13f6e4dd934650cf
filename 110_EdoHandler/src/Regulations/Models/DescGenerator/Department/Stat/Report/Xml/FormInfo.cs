using System.Xml.Serialization;

namespace EdoHandler.Regulations.Models.DescGenerator.Department.Stat.Report.Xml
{
    /// <summary>
    /// Класс, который используется для сериализации формы в файле описания
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class FormInfo
    {
        /// <summary>
        /// Наименование формы
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "название")]
        public string Name { get; set; }

        /// <summary>
        /// Идентификатор формы
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "идентификатор")]
        public string Id { get; set; }
    }
}
