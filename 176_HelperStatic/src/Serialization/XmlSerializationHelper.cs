using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Helper.Static.Common.Stream;

namespace Helper.Static.Serialization
{
    /// <summary>
    /// Сериализация в xml через XmlSerializer.
    /// </summary>
    public static class XmlSerializationHelper
    {
        /// <summary>
        /// Пространства имён без xsi и xsd у корневого элемента.
        /// </summary>
        public static XmlSerializerNamespaces EmptyNamespaces
        {
            get
            {
                var namespaces = new XmlSerializerNamespaces();
                namespaces.Add("", "");
                return namespaces;
            }
        }

        /// <summary>
        /// Пишет объект в поток с настройками писателя (кодировка, декларация). Поток остаётся
        /// открытым, позиция - в конце записанного.
        /// </summary>
        public static void XmlSerialize(Stream stream, object source, Type typeOfSource,
            XmlSerializerNamespaces namespaces, XmlWriterSettings settings)
        {
            using (var writer = XmlWriter.Create(stream, settings))
            {
                new XmlSerializer(typeOfSource).Serialize(writer, source, namespaces);
            }
        }

        public static void XmlSerialize<TSource>(Stream stream, TSource source,
            XmlSerializerNamespaces namespaces, XmlWriterSettings settings)
        {
            XmlSerialize(stream, source, typeof(TSource), namespaces, settings);
        }

        /// <summary>
        /// Объект из текста xml.
        /// </summary>
        public static TDestination XmlDeserialize<TDestination>(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (TDestination)new XmlSerializer(typeof(TDestination)).Deserialize(reader);
            }
        }

        /// <summary>
        /// Объект из потока xml: поток с возможностью перемещения читается с начала, кодировка
        /// берётся из декларации.
        /// </summary>
        public static TDestination XmlDeserialize<TDestination>(this Stream stream)
        {
            stream.SeekToBeginIfCan();
            return (TDestination)new XmlSerializer(typeof(TDestination)).Deserialize(stream);
        }
    }
}
