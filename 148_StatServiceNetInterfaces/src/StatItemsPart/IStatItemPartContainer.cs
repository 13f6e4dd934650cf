/*
 * XML-serializable holder of stat items, where Add returns an item for a name and an optional
 * value.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StatService.Net.Interfaces.StatItemsPart
{
    public interface IStatItemPartContainer : IXmlSerializable
    {
        List<IStatItem> Items { get; }
        IStatItem Add (string name, string value = "");
    }
}
