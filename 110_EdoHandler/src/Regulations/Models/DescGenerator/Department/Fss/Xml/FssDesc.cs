/*
 * Defines the XML shape of a description document. XmlSerializer writes a root element, named by
 * the XmlRoot attribute and with no namespace, and turns each string property into a child element
 * under its Russian name.
 */
using System.Xml.Serialization;

namespace EdoHandler.Regulations.Models.DescGenerator.Department.Fss.Xml
{
    /// <summary>
    /// Класс, содержащий информацию о дополнительном документе (Для Соцфонда) в формате XML (text) 
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "описание", Namespace = "", IsNullable = false)]
    public partial class FssDesc
    {
        /// <summary>
        /// A null property is left out of the output, because XmlSerializer writes no element for a
        /// null string unless IsNullable is set.
        /// </summary>
        [XmlElement(ElementName = "Тип")]
        public string Type { get; set; }

        [XmlElement(ElementName = "НаименованиеФормы")]
        public string FormName { get; set; }

        [XmlElement(ElementName = "РегНомерСтрахователя")]
        public string Rns { get; set; }

        [XmlElement(ElementName = "Кпс")]
        public string Kps { get; set; }

        /// <summary>
        /// Unlike the other elements, Year has no matching property in FssSupportDescription.
        /// </summary>
        [XmlElement(ElementName = "Год")]
        public string Year { get; set; }

        [XmlElement(ElementName = "Период")]
        public string Period { get; set; }

        [XmlElement(ElementName = "ВерсияФормата")]
        public string FormatVersion { get; set; }

        [XmlElement(ElementName = "НаимПрограммы")]
        public string NameProgram { get; set; }

        [XmlElement(ElementName = "ПризнакПодписанта")]
        public string Upoln { get; set; }

        [XmlElement(ElementName = "ДокументПредставителя")]
        public string UpolnDoc { get; set; }
    }
}
