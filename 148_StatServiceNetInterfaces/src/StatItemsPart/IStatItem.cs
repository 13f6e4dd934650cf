/*
 * Named item with a string value that can also hold nested items.
 */
namespace StatService.Net.Interfaces.StatItemsPart
{
    public interface IStatItem : IStatItemPartContainer, System.Xml.Serialization.IXmlSerializable
    {

        string Name { get; set; }
        string Value { get; set; }

    }
}
