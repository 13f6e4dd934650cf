using System.Xml;
using StatService.Interfaces.StatItemsPart;

namespace StatService.StatItemsPart
{
    /// <summary>
    /// Часть файла для сбора статистки
    /// Оригинальное софрование svd файла.
    /// [Item] (name=x47_4) (value=value)
    /// </summary>
    public class StatItem : StatItemPartContainer, IStatItem
    {
        /// <summary>
        /// Не обязательный атрибут "name" (название).
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Не обязательный атрибут "value" (значение).
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Unlike the root, each item opens and closes its own "Item" element. Attributes are
        /// written before nested items, and a null or empty name or value is left out.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Item");
            if (!string.IsNullOrEmpty(Name))
                writer.WriteAttributeString("name", Name);
            if (!string.IsNullOrEmpty(Value))
                writer.WriteAttributeString("value", Value);
            WriteXmlItems(writer);
            writer.WriteEndElement();
        }
    }
}
