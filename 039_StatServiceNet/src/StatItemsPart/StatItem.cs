/*
 * One name/value node of the stat payload, written as an Item element whose name and value
 * attributes are omitted when empty, followed by any nested items.
 */
using StatService.Net.Interfaces.StatItemsPart;
using System.Xml;
using System.Xml.Schema;


namespace StatService.Net.StatItemsPart
{
    public class StatItem : StatItemPartContainer, IStatItem
    {
        public string Name { get; set; }
        
        public string Value { get; set; }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Item");
            if (!string.IsNullOrEmpty(Name))
            {
                writer.WriteAttributeString("name", Name);
            }
            // Add defaults value to an empty string, so items created that way carry only a name.
            if (!string.IsNullOrEmpty(Value))
            {
                writer.WriteAttributeString("value", Value);
            }

            WriteXmlItems(writer);

            writer.WriteEndElement();
        }
    }
}
