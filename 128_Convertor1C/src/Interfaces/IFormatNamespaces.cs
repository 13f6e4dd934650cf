using System.Xml.Serialization;

namespace Convertor1C.Interfaces
{
	/// <summary>
	/// The namespace prefixes that a format is written with.
	/// </summary>
	public interface IFormatNamespaces
	{
		XmlSerializerNamespaces GetFormatNamespaces { get; }
	}
}
