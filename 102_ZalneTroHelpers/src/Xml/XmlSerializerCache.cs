/*
 * Keeps one XmlSerializer per type, created on first request. The lock makes lookup-and-add
 * atomic, because the cache is a singleton shared across threads, so two concurrent requests for
 * the same type receive the same instance.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using ZalneTro.Abstractions.Xml;

namespace ZalneTro.Helpers.Xml
{
    internal class XmlSerializerCache : IXmlSerializerCache
    {
        private readonly Dictionary<Type, XmlSerializer> _xmlSerializers;

        public XmlSerializerCache()
        {
            _xmlSerializers = new Dictionary<Type, XmlSerializer>();
        }

        public XmlSerializer GetOrGenerateXmlSerializer(Type typeOf)
        {
            lock (_xmlSerializers)
            {
                if (!_xmlSerializers.ContainsKey(typeOf))
                {
                    _xmlSerializers.Add(typeOf, new XmlSerializer(typeOf));
                }

                return _xmlSerializers[typeOf];
            }
        }
    }
}
