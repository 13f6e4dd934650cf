/*
 * Keeps one XmlSerializer per type so repeated requests for that type reuse one instance. Shared
 * as a singleton across threads, so every lookup runs under a lock.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Helper.Interface.Xml;

namespace Helper.Impl.Xml
{
    public class XmlSerializerCache : IXmlSerializerCache
    {
        private readonly Dictionary<Type, XmlSerializer> _xmlSerializers;

        public XmlSerializerCache()
        {
            _xmlSerializers = new Dictionary<Type, XmlSerializer>();
        }
        
        /// <summary>
        /// Получить Xml сериализатор для типа
        /// </summary>
        /// <param name="typeOf">тип</param>
        /// <returns>Xml сериализатор</returns>
        public XmlSerializer GetOrGenerateXmlSerializer(Type typeOf)
        {
            // The lock makes the check and the Add one step; otherwise two threads missing
            // together would both Add and the second would throw on the duplicate key.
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
