/*
 * Serializes any object to XML and reads it back. Serialization either writes into a new stream
 * that it returns or into a stream the caller supplies. The caller sets the text encoding or full
 * XmlWriterSettings, and may add namespace prefixes. Deserialization reads from a byte array or a
 * stream.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Helper.Interface.Xml
{
    public interface IXmlWithCacheSerializer
    {
        Stream SerializeXml<T>(T obj, Encoding encoding);
        Stream SerializeXml<T>(T obj, Encoding encoding, XmlSerializerNamespaces namespaces);
        Stream SerializeXml<T>(T obj, XmlWriterSettings writerSettings);
        Stream SerializeXml<T>(T obj, XmlWriterSettings writerSetting, XmlSerializerNamespaces namespaces);

        /// <summary>
        /// These overloads write into the caller's destinyStream instead of returning a new stream.
        /// </summary>
        void SerializeXml<T>(T obj, Stream destinyStream, Encoding encoding);
        void SerializeXml<T>(T obj, Stream destinyStream, Encoding encoding, XmlSerializerNamespaces namespaces);
        void SerializeXml<T>(T obj, Stream destinyStream, XmlWriterSettings writerSettings);
        void SerializeXml<T>(T obj, Stream destinyStream, XmlWriterSettings writerSettings, XmlSerializerNamespaces namespaces);

        /// <summary>
        /// The whole byte array is read as the XML of T.
        /// </summary>
        T DeserializeToObject<T>(byte[] originalBytes);
        T DeserializeToObject<T>(Stream originalContent);
    }
}
