/*
 * Serializes objects to XML and deserializes them back. Output settings are given either as a bare
 * encoding or as full writer settings, and each form can optionally take namespaces.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace ZalneTro.Abstractions.Xml
{
	public interface IXmlWithCacheSerializer
	{
		/// <summary>
		/// These overloads return the XML as a stream, while the void overloads write into a stream
		/// that the caller supplies.
		/// </summary>
		Stream SerializeXml<T>(T obj, Encoding encoding);
		Stream SerializeXml<T>(T obj, Encoding encoding, XmlSerializerNamespaces namespaces);

		Stream SerializeXml<T>(T obj, XmlWriterSettings writerSettings);
		Stream SerializeXml<T>(T obj, XmlWriterSettings writerSetting, XmlSerializerNamespaces namespaces);

		void SerializeXml<T>(T obj, Stream destinyStream, Encoding encoding);
		void SerializeXml<T>(T obj, Stream destinyStream, Encoding encoding, XmlSerializerNamespaces namespaces);

		void SerializeXml<T>(T obj, Stream destinyStream, XmlWriterSettings writerSettings);
		void SerializeXml<T>(T obj, Stream destinyStream, XmlWriterSettings writerSettings, XmlSerializerNamespaces namespaces);


		T DeserializeToObject<T>(byte[] originalBytes);
		T DeserializeToObject<T>(Stream originalContent);
		T DeserializeToObject<T>(XmlReader originalReader);
	}
}
