/*
 * Returns an XmlSerializer for the runtime type passed in.
 */
using System;
using System.Xml.Serialization;

namespace Helper.Interface.Xml
{
    public interface IXmlSerializerCache
    {
        XmlSerializer GetOrGenerateXmlSerializer(Type typeOf);
    }
}
