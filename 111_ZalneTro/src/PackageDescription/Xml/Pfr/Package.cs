/*
 * Root "пакет" with "ПФР:2.0" preset. The format also adds an "СКЗИ" element whose attribute gives
 * the crypto provider type.
 */
using System.Xml.Serialization;
using ZalneTro.PackageDescription.Xml.Base;

namespace ZalneTro.PackageDescription.Xml.Pfr
{
    [System.Serializable]
    [XmlRoot(ElementName = "пакет")]
    public class Package : Base.Package<Base.Document>
    {
        public Package()
        {
            VersionFormat = "ПФР:2.0";
        }

        [XmlElement(ElementName = "СКЗИ")]
        public CryptoProviderInfo CryptoProvider { get; set; }
    }

    public class CryptoProviderInfo
    {
        [XmlAttribute(AttributeName = "типСКЗИ")]
        public string CryptoProviderType { get; set; }
    }
}
