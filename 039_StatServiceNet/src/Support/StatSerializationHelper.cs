/*
 * Serializes a stat object to compact XML in a new MemoryStream, using the given runtime type,
 * empty namespaces, no indentation and no XML declaration.
 */
using System;
using System.IO;
using System.Xml;
using Helper.Static.Serialization;
using StatService.Net.Interfaces.StatItemsPart;
using StatService.Net.Interfaces.Support;

namespace StatService.Net.Support
{
    public class StatSerializationHelper : IStatSerializationHelper
    {
        public Stream SerializeStatInfo(IStatCommonObject statCommonObject, Type typeOfObject)
        {
            var memoryStream = new MemoryStream();
            var writerSettings = new XmlWriterSettings()
            {
                Indent = false,
                OmitXmlDeclaration = true
            };

            XmlSerializationHelper.XmlSerialize(memoryStream,statCommonObject, typeOfObject, XmlSerializationHelper.EmptyNamespaces, writerSettings);
            // The stream is rewound to the start before it is returned; the caller owns and
            // disposes it.
            memoryStream.Seek(0, SeekOrigin.Begin);
            return memoryStream;
        }
    }
}
