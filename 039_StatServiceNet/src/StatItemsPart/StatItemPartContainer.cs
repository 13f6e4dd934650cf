/*
 * Shared base for the payload nodes: it keeps an ordered list of child items and writes them in
 * insertion order, while each subclass writes its own element and attributes around them.
 */
using StatService.Net.Interfaces.StatItemsPart;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace StatService.Net.StatItemsPart
{
    public abstract class StatItemPartContainer : IStatItemPartContainer
    {
        public abstract void WriteXml(XmlWriter writer);
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            //not used
        }

        /// <summary>
        /// Returns the new item so a caller can add children beneath it; duplicate names are kept
        /// as separate items.
        /// </summary>
        public IStatItem Add(string name, string value = "")
        {
            var addingInfo = new StatItem { Name = name, Value = value };
            return Add(addingInfo);
        }

        public List<IStatItem> Items { get; set; } = new List<IStatItem>();

        protected void WriteXmlItems(XmlWriter writer)
        {
            foreach (var item in Items)
            {
                item.WriteXml(writer);
            }
        }

        private IStatItem Add(IStatItem item)
        {
            Items.Add(item);
            return item;
        }
    }
}
