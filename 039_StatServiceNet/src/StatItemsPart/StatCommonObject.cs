/*
 * Root of the serialized stat payload. The File root element comes from the XmlRoot attribute and
 * is written by the serializer; WriteXml adds the ver attribute and then each child item.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using StatService.Net.Interfaces.StatItemsPart;


namespace StatService.Net.StatItemsPart
{
    [XmlRoot(ElementName = "File")]
    public class StatCommonObject : StatItemPartContainer, IStatCommonObject
    {
        public string Version { get; set; }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("ver", Version);
            WriteXmlItems(writer);
        }
    }
}
