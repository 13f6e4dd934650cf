using System.Xml;
using System.Xml.Serialization;
using StatService.Interfaces.StatItemsPart;

namespace StatService.StatItemsPart
{
    /// <summary>
    /// Часть файла для сбора статистки
    /// Оригинальное софрование svd файла.
    /// [File] (ver=1.0) (root)
    /// </summary>
    [XmlRoot(ElementName = "File")]
    public class StatCommonObject : StatItemPartContainer, IStatCommonObject
    {
        /// <summary>
        /// Обязательный атрибут "ver" (версия).
        /// </summary>
        public string Version { get; set; }


        /// <summary>
        /// The serializer has already opened the "File" root element from XmlRoot. So only the
        /// "ver" attribute is written here, before the child items.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("ver", Version);
            WriteXmlItems(writer);
        }
    }
}
