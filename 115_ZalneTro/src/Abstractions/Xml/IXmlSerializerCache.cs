/*
 * Returns an XmlSerializer for a type, generating one when none is cached.
 */
using System;
using System.Xml.Serialization;

namespace ZalneTro.Abstractions.Xml
{
	public interface IXmlSerializerCache
	{
		XmlSerializer GetOrGenerateXmlSerializer(Type typeOf);
	}
}
