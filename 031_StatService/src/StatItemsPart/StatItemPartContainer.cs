/*
 * Base for XML-writable statistics nodes. Each node keeps a list of child items, which subclasses
 * write inside their own element through WriteXmlItems. Add builds a StatItem child and returns
 * it, so callers can nest further items under it.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using StatService.Interfaces.StatItemsPart;

namespace StatService.StatItemsPart
{
    /// <summary>
    /// Часть файла для хранения статистки
    /// Оригинальное софрование svd файла.
    /// [File]
    ///     [Item]
    /// </summary>
    public abstract class StatItemPartContainer : IStatItemPartContainer, IXmlSerializable
    {
        public List<IStatItem> Items { get; set; } = new List<IStatItem>();

        public abstract void WriteXml(XmlWriter writer);

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reading does nothing, so these types support writing only.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
        }

        public IStatItem Add(string name, string value = "")
        {
            var item = new StatItem
            {
                Name = name,
                Value = value
            };
            return Add(item);
        }

        protected void WriteXmlItems(XmlWriter writer)
        {
            // Each item is cast to IXmlSerializable, so an item type that does not implement it
            // throws InvalidCastException.
            foreach (var item in Items)
            {
                ((IXmlSerializable)item).WriteXml(writer);
            }
        }

        private IStatItem Add(IStatItem item)
        {
            Items.Add(item);
            return item;
        }
    }
}
