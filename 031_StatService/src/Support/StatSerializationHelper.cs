/*
 * Serializes a statistics object to XML in a new MemoryStream. It uses the given runtime type,
 * XmlSerializationHelper.EmptyNamespaces, no indentation and no XML declaration, and returns the
 * stream rewound to the start for reading.
 */
using System.IO;
using System.Xml;
using Helper.Static.Serialization;
using StatService.Interfaces.Support;
using StatService.Interfaces.StatItemsPart;

namespace StatService.Support
{
    public class StatSerializationHelper : IStatSerializationHelper
    {
        public Stream SerializeStatInfo(IStatCommonObject statCommonObject, System.Type typeOfObject)
        {
            // The caller owns and disposes the returned stream.
            var memoryStreamToReturn = new MemoryStream();
            var xmlSettings = new XmlWriterSettings()
            {
                Indent = false,
                OmitXmlDeclaration = true
            };
            XmlSerializationHelper.XmlSerialize(memoryStreamToReturn, statCommonObject, typeOfObject, XmlSerializationHelper.EmptyNamespaces, xmlSettings);
            memoryStreamToReturn.Seek(0, SeekOrigin.Begin);
            return memoryStreamToReturn;
        }
    }
}
