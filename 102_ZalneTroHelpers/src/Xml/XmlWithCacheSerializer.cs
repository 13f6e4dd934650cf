/*
 * Serializes objects to XML and back, using serializers from the shared cache. Every serialize
 * overload ends up in the four-argument overload that writes to a stream. Overloads given only an
 * encoding build indented settings with an XML declaration, and the overloads that return a stream
 * write into a new MemoryStream. Each written destination is rewound to position 0 before
 * returning.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using ZalneTro.Abstractions.Xml;

namespace ZalneTro.Helpers.Xml
{
	internal class XmlWithCacheSerializer : IXmlWithCacheSerializer
	{
		private readonly IXmlSerializerCache _xmlSerializerCache;

		public XmlWithCacheSerializer(IXmlSerializerCache xmlSerializerCache)
		{
			_xmlSerializerCache = xmlSerializerCache;
		}

		public Stream SerializeXml<T>(T obj, Encoding encoding)
		{
			return SerializeXml<T>(obj, encoding, null);
		}

		public Stream SerializeXml<T>(T obj, Encoding encoding, XmlSerializerNamespaces namespaces)
		{
			return SerializeXml<T>(obj, GetDefaultSettings(encoding), namespaces);
		}

		public Stream SerializeXml<T>(T obj, XmlWriterSettings writerSettings)
		{
			return SerializeXml<T>(obj, writerSettings, null);
		}

		public Stream SerializeXml<T>(T obj, XmlWriterSettings writerSetting, XmlSerializerNamespaces namespaces)
		{
			var serializedContentStream = new MemoryStream();
			SerializeXml<T>(obj, serializedContentStream, writerSetting, namespaces);

			return serializedContentStream;
		}

		public void SerializeXml<T>(T obj, Stream destinyStream, Encoding encoding)
		{
			SerializeXml<T>(obj, destinyStream, GetDefaultSettings(encoding), null);
		}

		public void SerializeXml<T>(T obj, Stream destinyStream, Encoding encoding, XmlSerializerNamespaces namespaces)
		{
			SerializeXml<T>(obj, destinyStream, GetDefaultSettings(encoding), namespaces);
		}

		public void SerializeXml<T>(T obj, Stream destinyStream, XmlWriterSettings writerSettings)
		{
			SerializeXml<T>(obj, destinyStream, writerSettings, null);
		}

		public void SerializeXml<T>(T obj, Stream destinyStream, XmlWriterSettings writerSettings, XmlSerializerNamespaces namespaces)
		{
			// Looks up by obj.GetType(), the runtime type, so an object held as a base type T is
			// written with its derived type's serializer. A null obj throws NullReferenceException
			// here.
			var xmlSerializer = _xmlSerializerCache.GetOrGenerateXmlSerializer(obj.GetType());

			var writer = XmlWriter.Create(destinyStream, writerSettings);
			xmlSerializer.Serialize(writer, obj, namespaces);
			// Pushes the writer's buffered output into destinyStream; without it, the rewind below
			// could leave part of the XML unwritten.
			writer.Flush();

			// Requires a seekable destination, since Seek throws NotSupportedException otherwise.
			destinyStream.Seek(0, SeekOrigin.Begin);
		}

		public T DeserializeToObject<T>(byte[] originalBytes)
		{
			using var ms = new MemoryStream(originalBytes);
			return DeserializeToObject<T>(ms);
		}

		public T DeserializeToObject<T>(Stream originalContent)
		{
			// Deserialization keys the cache by typeof(T), the declared type, unlike
			// serialization, which uses the object's runtime type.
			var serializer = _xmlSerializerCache.GetOrGenerateXmlSerializer(typeof(T));

			return (T)serializer.Deserialize(originalContent);
		}

		public T DeserializeToObject<T>(XmlReader originalReader)
		{
			var serializer = _xmlSerializerCache.GetOrGenerateXmlSerializer(typeof(T));

			return (T)serializer.Deserialize(originalReader);
		}

		private XmlWriterSettings GetDefaultSettings(Encoding encoding)
		{
			return new XmlWriterSettings
			{
				Indent = true,
				OmitXmlDeclaration = false,
				Encoding = encoding
			};
		}
	}
}
