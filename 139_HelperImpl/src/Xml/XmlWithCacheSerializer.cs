using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Helper.Interface.Xml;

namespace Helper.Impl.Xml
{
    public class XmlWithCacheSerializer : IXmlWithCacheSerializer
    {
        private readonly IXmlSerializerCache _xmlSerializerCache;

        public XmlWithCacheSerializer(IXmlSerializerCache xmlSerializerCache)
        {
            _xmlSerializerCache = xmlSerializerCache;
        }

        /// <summary>
        /// Сериализует объект в xml и кладет в поток
        /// </summary>
        /// <typeparam name="T">тип сериализуемого объекта</typeparam>
        /// <param name="obj">сериализуемый объект</param>
        /// <param name="encoding">кодировка в которой нужно получить Xml</param>
        /// <param name="namespaces">каждый xml должен содержать только одно пространство имен. Если их больше - несколько то их нужно указать</param>
        /// <returns>поток с xml внутри. Размер не fixed</returns>
        public Stream SerializeXml<T>(T obj, Encoding encoding)
        {
            return SerializeXml(obj, encoding, null);
        }

        public Stream SerializeXml<T>(T obj, Encoding encoding, XmlSerializerNamespaces? namespaces)
        {
            return SerializeXml(obj, GetDefaultSettings(encoding), namespaces);
        }

        public Stream SerializeXml<T>(T obj, XmlWriterSettings writerSettings)
        {
            return SerializeXml(obj, writerSettings, null);
        }

        public Stream SerializeXml<T>(T obj, XmlWriterSettings writerSetting, XmlSerializerNamespaces? namespaces)
        {
            // The caller owns the returned stream, and it is already rewound to position 0.
            var destinyStream = new MemoryStream();
            SerializeXml(obj, destinyStream, writerSetting, namespaces);

            return destinyStream;
        }

        /// <summary>
        /// Сериализует в поплученный поток
        /// </summary>
        /// <typeparam name="T">тип сериализуемого объекта</typeparam>
        /// <param name="obj">сериализуемый объект</param>
        /// <param name="destinyStream">выходной поток. Помещается в конец</param>
        /// <param name="encoding">кодировка в которой нужно получить Xml</param>
        /// <param name="namespaces">каждый xml должен содержать только одно пространство имен. Если их больше - несколько то их нужно указать</param>
        public void SerializeXml<T>(T obj, Stream destinyStream, Encoding encoding)
        {
            SerializeXml(obj, destinyStream, GetDefaultSettings(encoding), null);
        }

        public void SerializeXml<T>(T obj, Stream destinyStream, Encoding encoding, XmlSerializerNamespaces? namespaces)
        {
            SerializeXml(obj, destinyStream, GetDefaultSettings(encoding), namespaces);
        }

        public void SerializeXml<T>(T obj, Stream destinyStream, XmlWriterSettings writerSettings)
        {
            SerializeXml(obj, destinyStream, writerSettings, null);
        }

        public void SerializeXml<T>(T obj, Stream destinyStream, XmlWriterSettings writerSettings, XmlSerializerNamespaces? namespaces)
        {
            var writer = XmlWriter.Create(destinyStream, writerSettings);
            // Picks the serializer by the runtime type, not T, so a derived object is written as
            // itself. A null obj throws here. Reading back uses typeof(T), so the XML root must
            // match T.
            _xmlSerializerCache.GetOrGenerateXmlSerializer(obj.GetType()).Serialize(writer, obj, namespaces);
            
            // The writer is never disposed, so without Flush the buffered XML may not reach the
            // stream.
            writer.Flush();
            // Rewinds to 0, not to where writing began, so the stream must be seekable and any
            // earlier content is read too.
            destinyStream.Seek(0,SeekOrigin.Begin);
        }
        
        /// <summary>
        /// Десериализует обратно объект
        /// </summary>
        /// <typeparam name="T">тип для десериализации</typeparam>
        /// <param name="originalBytes">байты</param>
        /// <returns>десериализованный объект</returns>
        public T DeserializeToObject<T>(byte[] originalBytes)
        {
            using var ms = new MemoryStream(originalBytes);
           return DeserializeToObject<T>(ms); 
        }


        public T DeserializeToObject<T>(Stream originalContent)
        {
            // Reads from the stream's current position.
            return (T) _xmlSerializerCache.GetOrGenerateXmlSerializer(typeof(T)).Deserialize(originalContent);
        }
        
        /// <summary>
        /// Indented output with an XML declaration whose encoding follows the given encoding.
        /// </summary>
        private XmlWriterSettings GetDefaultSettings(Encoding encoding)
        {
            return new XmlWriterSettings()
            {
                Indent = true, OmitXmlDeclaration = false, Encoding = encoding
            };
        }
    }
}
