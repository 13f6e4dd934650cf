/*
 * Root of the SocFund EFS-1 description XML. It holds a program-version attribute, the send time
 * and registration number as elements, and a nested list of packs, each carrying its own reports.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace EdoHandler.Regulations.Models.DescGenerator.Department.SocFund.Efs.Xml
{
    /// <summary>
    /// Класс, содержащий информацию о дополнительных сведениях для ЕФС-1
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "описаниеСведений", Namespace = "", IsNullable = false)]
    public partial class SocFundDescriptionDesc
    {
        [XmlAttribute(AttributeName = "версПрог")]
        public string ReferentVersProg { get; set; }

        /// <summary>
        /// The send time is kept as a string, so its format is whatever the caller writes, not a
        /// format chosen by the serializer.
        /// </summary>
        [XmlElement(ElementName = "датаВремяОтправки")]
        public string SendDateTime { get; set; }

        [XmlElement(ElementName = "регистрационныйНомерОрганизации")]
        public string Rns { get; set; }

        [XmlArray(ElementName = "описаниеПачек")]
        [XmlArrayItem(ElementName = "пачка")]
        public List<PackDescription> PackDescriptions { get; set; }
    }
}
